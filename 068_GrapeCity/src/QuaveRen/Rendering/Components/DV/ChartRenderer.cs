/*
 * Renders a report chart by turning its IChart definition into a chart option tree (_DvOption),
 * laying it out and drawing it through FlexDV onto the given canvas, then mapping each drawn point
 * back to clickable regions with actions and tooltips. Render is the entry point: CreateDvOption
 * and its Get* helpers convert report styles, encodings, sizes and palettes into option objects,
 * then a canvas render plugin and a string formatter are registered under fixed global names
 * before layout, render and FillInteractivityMap run. Those registrations are process-wide, so
 * each render is serialized by one lock and the render engine is removed in a finally block.
 * Report lengths in twips are divided by TwipsPerPx to give chart pixels, and geometry read back
 * from the chart model is multiplied by it and offset by the bounds origin. ObtainTokens pulls
 * {field} tokens out of text and tooltip templates for TemplateFields and TemplateExpressions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Rendering.Components.Interfaces;
using GrapeCity.QuaveRen.Rendering.Text;
using GrapeCity.QuaveRen.Rendering.Tools;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;
using GrapeCity.QuaveRen.Global;
using PageReportStyle = GrapeCity.QuaveRen.Extensibility.Rendering.Components.IStyle;
using PathEx = GrapeCity.QuaveRen.Drawing.PathEx;
using RegionEx = GrapeCity.QuaveRen.Drawing.RegionEx;
using SmoothingModeEx = GrapeCity.QuaveRen.Drawing.SmoothingModeEx;
using Vector2 = System.Numerics.Vector2;
using RectangleF = System.Drawing.RectangleF;
using PointF = System.Drawing.PointF;
using String = GrapeCity.DataVisualization.TypeScript.String;
using Boolean = GrapeCity.DataVisualization.TypeScript.Boolean;
using GrapeCity.QuaveRen.Interfaces;
using System.Globalization;
using IChart = GrapeCity.QuaveRen.Extensibility.Rendering.Components.DV.IChart;
using GrapeCity.QuaveRen.Core;
using GrapeCity.QuaveRen.Core.Rendering.Interactivity;
using System.Text.Json;
using System.Text.RegularExpressions;
using ColorExtension = GrapeCity.QuaveRen.Rendering.Tools.ColorExtension;
using ExpressionExtensions = GrapeCity.Enterprise.Data.Expressions.ExpressionExtensions;

namespace GrapeCity.QuaveRen.Rendering.Components.DV
{
    /// <summary>
    /// Hidden from editor IntelliSense; every member is static, so all shared state lives in the
    /// static fields below.
    /// </summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public static class ChartRenderer
    {
        /// <summary>
        /// Serializes Render, because the "ArRenderEngine" and "Default" formatting registrations
        /// are global; two concurrent renders would otherwise replace each other's canvas plugin or
        /// formatter midway through layout.
        /// </summary>
        private static readonly object RenderingSyncObject = new object();
        /// <summary>
        /// Report lengths are in twips and the chart works in pixels: 1440 twips per inch at 96
        /// pixels per inch gives 15 twips per pixel. For example, bounds 4500 twips wide become a
        /// 300-pixel chart, and a 1-pixel model coordinate maps back to 15 twips.
        /// </summary>
        internal const float TwipsPerPx = 15f;
        /// <summary>
        /// Template token names that TemplateFields and TemplateExpressions skip. The comparison is
        /// case-insensitive, so "{ValueField}" is skipped as well as "{valueField}".
        /// </summary>
        private static readonly string[] PredefinedNames = new[]
        {
            "xField",
            "valueField",
            "categoryField",
            "detailFields",
            "colorField",
            "sizeField",
            "shapeField"
        };
        /// <summary>
        /// Matches a placeholder in braces: optional spaces, one word or several space-separated
        /// words (group 1), an optional [index], an optional .member chain, and an optional
        /// ":format" part. ObtainTokens keeps only group 1, so "{value:n2}" yields "value" and "{
        /// Sales }" yields "Sales".
        /// </summary>
        private static readonly Regex RegExp = new Regex(@"\{\s*((\w+\s+)*\w+)(\[(\d+)\])?(\.\w*)*\s*(\:\s*.+?)*\s*\}");
        public static Action<string, string> DebugDvChart;

        /// <summary>
		/// Render Chart component
		/// </summary>
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public static ChartModel Render(IChart chart, ITextMetricsProvider metricsProvider, IDrawingCanvas canvas, ILayoutArea area, RectangleF bounds, ITextLayoutService textLayoutService)
        {
            // Checked before anything global is registered, so a missing service throws without
            // leaving the canvas or plugin registry changed.
            if (textLayoutService == null)
            {
                throw new ArgumentNullException(nameof(textLayoutService), "Unable to get ITextLayoutService");
            }

            // Wraps the target canvas, text metrics and bounds; it is registered under
            // "ArRenderEngine" below so FlexDV draws through it.
            var renderPlugin = new ChartRenderEnginePlugin(canvas, metricsProvider, bounds);
            // The option tree only reads the chart definition, so it is built before taking the
            // lock.
            var option = CreateDvOption(chart, bounds);
            // Only a RenderArea carries InteractivityAreas; for any other area this is null and
            // FillInteractivityMap just clears the chart's actions.
            var interactiveArea = area as RenderArea;
            // Kept so the finally block can restore the canvas to the caller's mode after drawing
            // in high quality.
            var prevSmoothingMode = canvas.SmoothingMode;
            lock (RenderingSyncObject)
            {
                canvas.SmoothingMode = SmoothingModeEx.HighQuality;
                try
                {
                    // Registered before FlexDV is constructed and removed only in finally, so the
                    // name points at this call's canvas for the whole construction, layout and
                    // render.
                    RenderEnginePlugin.registerRenderEngine("ArRenderEngine", renderPlugin);
                    // FlexDV works in pixels, so the twip bounds are divided by 15; bounds of 4500
                    // x 3000 twips give a 300 x 200 chart.
                    var obj = new FlexDV(option, new GrapeCity.DataVisualization.Chart.Size(bounds.Width / TwipsPerPx, bounds.Height / TwipsPerPx));
                    // Any "Default" formatter left by an earlier render is removed and replaced,
                    // so numbers and dates in this chart go through this call's textLayoutService.
                    // This registration is not undone in finally and remains after Render returns.
                    GrapeCity.DataVisualization.Chart.StringFormattingPlugin.unregisterStringFormatting("Default");
                    GrapeCity.DataVisualization.Chart.StringFormattingPlugin.registerStringFormatting("Default", new StringFormattingPlugin(textLayoutService));
                    // Layout has to run before Render, which draws the positions it computes.
                    obj.Layout();
                    obj.Render();
                    // Runs after Render because it reads the shapes and tooltips that rendering
                    // stored on obj.Model.
                    FillInteractivityMap(chart, obj.Model, interactiveArea, bounds);
                    return new ChartModel(obj.Model);
                }
                finally
                {
                    // Runs on success and on exceptions, so no later render finds this call's
                    // canvas plugin registered, and the canvas gets its smoothing mode back.
                    RenderEnginePlugin.unregisterRenderEngine("ArRenderEngine");
                    canvas.SmoothingMode = prevSmoothingMode;
                }
            }
        }

        /// <summary>
        /// Factory registered as the chart's "Default" formatter; each create call returns a new
        /// StringFormatting bound to the same text layout service.
        /// </summary>
        private class StringFormattingPlugin : IStringFormattingPlugin
        {
            private readonly ITextLayoutService _textLayoutService;

            public StringFormattingPlugin(ITextLayoutService textLayoutService)
            {
                _textLayoutService = textLayoutService;
            }

            public IStringFormatting create()
            {
                return new StringFormatting(_textLayoutService);
            }

            private class StringFormatting : IStringFormatting
            {
                private readonly ITextLayoutService _textLayoutService;

                public StringFormatting(ITextLayoutService textLayoutService)
                {
                    _textLayoutService = textLayoutService;
                }

                /// <summary>
                /// Chooses the Format overload from the runtime type of the wrapped value: Number
                /// is cast to double, Date is converted to DateTime, and anything else is formatted
                /// as its string. With no service, numeric and date values fall back to
                /// obj.ToString() and other values to an empty string; a null obj goes to the
                /// default branch with a null string.
                /// </summary>
                public String format(String format, DataValueType obj, String type = null)
                {
                    string result;
                    switch (obj?.Value)
                    {
                        case Number n:
                            result = _textLayoutService?.Format((double)n, (string)format) ?? obj.ToString();
                            break;
                        case double nd:
                            result = _textLayoutService?.Format(nd, (string)format) ?? obj.ToString();
                            break;
                        case float f:
                            result = _textLayoutService?.Format(f, (string)format) ?? obj.ToString();
                            break;
                        case DateTime dateTime:
                            result = _textLayoutService?.Format(dateTime, (string)format) ?? obj.ToString();
                            break;
                        case Date date:
                            result = _textLayoutService?.Format((DateTime)date, (string)format) ?? obj.ToString();
                            break;
                        default:
                            result = _textLayoutService?.Format(obj?.ToString(), (string)format) ?? string.Empty;
                            break;
                    }

                    return result;
                }

                /// <summary>
                /// Numbers default to "n0" (grouped, no decimals, so 1234.5 shows as "1,235" in
                /// en-US) and every other type to "g"; the percentage flag does not change the
                /// result.
                /// </summary>
                public String defaultFormat(DataType dataType, Boolean percentage)
                {
                    return dataType == DataType.Number ? "n0" : "g";
                }
            }
        }

        /// <summary>
        /// Builds the complete option tree: chart config (palette, bar sizes, header, footer and a
        /// single plot area with axes and legends), one plot option per report plot, legend
        /// adjustments that depend on the plot count, axis plot lists filtered to existing plots,
        /// and all chart data as one data set.
        /// </summary>
        private static _DvOption CreateDvOption(IChart chart, RectangleF bounds)
        {
            // At chart level a missing bar size becomes NaN, not null; the per-plot bar options
            // below instead turn both null and NaN into null.
            var config = new _ConfigOption
            {
                palette = GetPallete(chart),
                bar = new _BarOption
                {
                    bottomWidth = new double?(chart.Bar.BottomWidth ?? double.NaN),
                    neckHeight = new double?(chart.Bar.NeckHeight ?? double.NaN),
                    topWidth = new double?(chart.Bar.TopWidth ?? double.NaN),
                    width = new double?(chart.Bar.Width ?? double.NaN),
                    overlap = chart.Bar.Overlap,
                }
            };
            // A missing header height is sent as a physical height of 0 rather than left unset;
            // the footer below follows the same rule.
            config.header = new _HeaderOption
            {
                hAlign = ParseEnum<HAlign>(chart.Header.HAlign.ToString()),
                vAlign = ParseEnum<VAlign>(chart.Header.VAlign.ToString()),
                textStyle = GetTextStyle(chart.Header.TextStyle),
                height = chart.Header.Height != null ? GetValueOption(chart.Header.Height.Value, ValueOptionType.Physical) : GetValueOption(0.0d, ValueOptionType.Physical),
                title = chart.Header.Title,
                style = GetStyle(chart.Header.Style),
                padding = GetPaddings(chart.Header.Style),
                borderStyle = GetLineStyle(chart.Header.Style)
            };
            config.footer = new _FooterOption
            {
                hAlign = ParseEnum<HAlign>(chart.Footer.HAlign.ToString()),
                vAlign = ParseEnum<VAlign>(chart.Footer.VAlign.ToString()),
                textStyle = GetTextStyle(chart.Footer.TextStyle),
                height = chart.Footer.Height != null ? GetValueOption(chart.Footer.Height.Value, ValueOptionType.Physical) : GetValueOption(0.0d, ValueOptionType.Physical),
                title = chart.Footer.Title,
                style = GetStyle(chart.Footer.Style),
                padding = GetPaddings(chart.Footer.Style),
                borderStyle = GetLineStyle(chart.Footer.Style)
            };
            // Exactly one plot area is created, and the code below addresses it as plotAreas[0].
            // Each legend maps Hidden to position None, passes its icon color only for Shape and
            // Size legends, and uses the template "{from:g}-{to:g}" for Size legends (a value
            // range) and "{value:g}" for others. The global legend follows the same Hidden rule
            // and adds wrapping; the plot area fill comes from its background color.
            config.plotAreas = new List<IPlotAreaOption>()
            {
                new _PlotAreaOption
                {
                    // Axes are sorted by the numeric value of their type, so their order does not
                    // depend on authoring order. Label position: labels on with origin exactly 0
                    // gives Default; labels on with no origin gives the axis Position; otherwise
                    // null. For example Labels=true, Origin=5 gives null. Tick sizes go from twips
                    // to pixels, unparseable Max or Min become NaN, and a null Title becomes an
                    // empty string.
                    axes = new List<IAxisOption>(chart.PlotArea.Axes.OrderBy(axis => (int)axis.Type).Select(axis => new _AxisOption
                    {
                        axisLine = axis.AxisLine,
                        format = GetAxisFormatOption(axis.Format),
                        labelAngle = new List<double>() { Convert.ToDouble(axis.LabelAngle) },
                        labels = axis.Labels && (axis.Origin != null && axis.Origin == 0.0d)
                            ? new AxisPosition?(AxisPosition.Default)
                            : axis.Labels && axis.Origin == null
                                ? new AxisPosition?(ParseEnum<AxisPosition>(axis.Position.ToString()))
                                : new AxisPosition?(),
                        reversed = axis.Reversed,
                        logBase = axis.LogBase,
                        labelStyle = GetLabelStyle(axis.LabelStyle),
                        lineStyle = GetLineStyle(axis.LineStyle),
                        majorGrid = axis.MajorGrid,
                        majorGridStyle = GetLineStyle(axis.MajorGridStyle),
                        majorTickSize = axis.MajorTickSize.ToTwips() / TwipsPerPx,
                        majorTickStyle = GetLineStyle(axis.MajorTickStyle),
                        majorTicks = ParseEnum<TickMark>(axis.MajorTicks.ToString()),
                        majorUnit = GetAxisUnitOption(ConvertToDouble(axis.MajorUnit)),
                        max = GetValueOption(ConvertToNullableDouble(axis.Max), ValueOptionType.Physical),
                        min = GetValueOption(ConvertToNullableDouble(axis.Min), ValueOptionType.Physical),
                        minorGrid = axis.MinorGrid,
                        minorGridStyle = GetLineStyle(axis.MinorGridStyle),
                        minorTickSize = axis.MinorTickSize.ToTwips() / TwipsPerPx,
                        minorTickStyle = GetLineStyle(axis.MinorTickStyle),
                        minorTicks = ParseEnum<TickMark>(axis.MinorTicks.ToString()),
                        minorUnit = GetAxisUnitOption(ConvertToDouble(axis.MinorUnit)),
                        origin = ConvertToNullableDouble(axis.Origin),
                        overlappingLabels = axis.OverlappingLabels,
                        plots = new List<string>(axis.Plots),
                        position = ParseEnum<AxisPosition>(axis.Position.ToString()),
                        scale = new _ValueScaleOption { type = ParseEnum<ValueScaleType>(axis.Scale.ToString()) },
                        textStyle = GetTextStyle(axis.TextStyle),
                        title = axis.Title ?? string.Empty,
                        titleStyle = GetLabelStyle(axis.TitleStyle),
                        type = ParseEnum<AxisType>(axis.Type.ToString())
                    })),
                    legends = new List<ILegendOption>(chart.PlotArea.Legends.Select(legend => new _LegendOption
                    {
                        gradient = new _LegendGradientOption { enabled = false },
                        position = new LegendPosition?(legend.Hidden ? LegendPosition.None : ParseEnum<LegendPosition>(legend.Position.ToString())),
                        orientation = new Orientation?(ParseEnum<Orientation>(legend.Orientation.ToString())),
                        textStyle = GetTextStyle(legend.TextStyle),
                        titleStyle = GetTextStyle(legend.TitleStyle),
                        style = GetLegendStyle(legend.Style, legend.Type == PageReportModel.DV.LegendType.Shape || legend.Type == PageReportModel.DV.LegendType.Size ? legend.IconColor : null),
                        padding = GetPaddings(legend.Style),
                        title = legend.Title,
                        type = new LegendType?(ParseEnum<LegendType>(legend.Type.ToString())),
                        borderStyle = GetLineStyle(legend.Style),
                        template = legend.Type == PageReportModel.DV.LegendType.Size ? "{from:g}-{to:g}" : "{value:g}"
                    })),
                    legend = new _GlobalLegendOption
                    {
                        position = new LegendPosition?(chart.Legend.Hidden ? LegendPosition.None : ParseEnum<LegendPosition>(chart.Legend.Position.ToString())),
                        orientation = new Orientation?(ParseEnum<Orientation>(chart.Legend.Orientation.ToString())),
                        wrapping = new bool?(chart.Legend.Wrapping),
                        textStyle = GetTextStyle(chart.Legend.TextStyle),
                        titleStyle = GetTextStyle(chart.Legend.TitleStyle),
                        style = GetLegendStyle(chart.Legend.Style),
                        padding = GetPaddings(chart.Legend.Style),
                        borderStyle = GetLineStyle(chart.Legend.Style)
                    },
                    style = new _StyleOption
                    {
                        fill = GetColorOption(chart.PlotArea.Style.BackgroundColor)
                    },
                    borderStyle = GetLineStyle(chart.PlotArea.Style),
                    padding = GetPaddings(chart.PlotArea.Style)
                }
            };
            // One plot option per report plot, in chart.Plots order; the legend and axis passes
            // below rely on these names and types.
            var plots = new List<IPlotOption>();
            foreach (var plot in chart.Plots)
            {
                // Value encodings are built first because TemplateFields below starts the text and
                // tooltip encodings from them.
                List<IValueEncodingOption> valueEncodings = GetValuesEncoding(plot, plot.Encodings.Values);
                // Covers values, details, category, color, shape and size, so template tokens can
                // be resolved to the same field text and aggregate the encodings use.
                var contentEncodings = GetContentEncoding(plot.Encodings);
                // Names are trimmed here, and the axis filter below compares axis plot names with
                // these trimmed names. Start angle is shifted by 90 degrees, so a report angle of
                // 90 becomes 0. Symbols are forced off for Area and on for Scatter; other types
                // keep the setting. Per-plot bar sizes that are missing or NaN become null, and a
                // null Details list becomes an empty one.
                var plotOption = new _PlotOption()
                {
                    type = plot.Type.ToString(),
                    name = plot.Name.Trim(),
                    encodings = new _PlotEncodingsOption
                    {
                        values = valueEncodings,
                        category = GetCategoryEncoding(plot.Encodings.Category),
                        color = new _ColorEncodingOption {field = GetSimpleFieldEncoding(plot.Encodings.Color?.Field), aggregate = GetAggregateValue(plot.Encodings.Color?.Aggregate)},
                        shape = new _ShapeEncodingOption {field = GetSimpleFieldEncoding(plot.Encodings.Shape?.Field), aggregate = GetAggregateValue(plot.Encodings.Shape?.Aggregate)},
                        size = new _SizeEncodingOption() {field = GetSimpleFieldEncoding(plot.Encodings.Size?.Field), aggregate = GetAggregateValue(plot.Encodings.Size?.Aggregate)},
                        text = TemplateFields(plot.Config.Text.Template, contentEncodings, valueEncodings),
                        tooltip = TemplateFields(plot.Config.Tooltip.Template, contentEncodings, valueEncodings),
                        details = plot.Encodings.Details?.Select(detail => new _DetailEncodingOption
                        {
                            field = GetSimpleFieldEncoding(detail.Field),
                            excludeNulls = detail.ExcludeNulls,
                            group = GetGroupValue(detail.Group),
                            sort = GetSorting(detail)
                        }).ToList<IDetailEncodingOption>() ?? new List<IDetailEncodingOption>()
                    },
                    config = new _PlotConfigOption
                    {
                        barLines = plot.Config.BarLines,
                        clippingMode = ParseEnum<ClippingMode>(plot.Config.ClippingMode.ToString()),
                        offset = plot.Config.Offset,
                        axisMode = plot.Config.Radial ? AxisMode.Radial : AxisMode.Cartesian,
                        innerRadius = plot.Config.InnerRadius,
                        lineAspect = ParseEnum<LineAspect>(plot.Config.LineAspect.ToString()),
                        showNulls = ParseEnum<ShowNulls>(plot.Config.ShowNulls.ToString()),
                        startAngle = (double)(plot.Config.StartAngle - 90),
                        style = GetDataPointStyle(plot.Config.Style, plot.Config.SymbolStyle, plot.Config.SymbolShape, plot.Config.Opacity, plot.Config.SymbolOpacity),
                        swapAxes = plot.Config.SwapAxes,
                        sweep = plot.Config.Sweep,
                        symbols = plot.Type == GrapeCity.QuaveRen.PageReportModel.DV.ChartType.Area ? false : plot.Type == GrapeCity.QuaveRen.PageReportModel.DV.ChartType.Scatter ? true : plot.Config.Symbols,
                        bar = new _PlotBarOption
                        {
                            bottomWidth = plot.Config.Bar.BottomWidth.HasValue && !double.IsNaN(plot.Config.Bar.BottomWidth.Value) ? plot.Config.Bar?.BottomWidth : null,
                            neckHeight = plot.Config.Bar.NeckHeight.HasValue && !double.IsNaN(plot.Config.Bar.NeckHeight.Value) ? plot.Config.Bar?.NeckHeight : null,
                            topWidth = plot.Config.Bar.TopWidth.HasValue && !double.IsNaN(plot.Config.Bar.TopWidth.Value) ? plot.Config.Bar?.TopWidth : null,
                            width = plot.Config.Bar.Width.HasValue && !double.IsNaN(plot.Config.Bar.Width.Value) ? plot.Config.Bar?.Width : null,
                            overlap = plot.Config.Bar.Overlap.HasValue && !double.IsNaN(plot.Config.Bar.Overlap.Value) ? plot.Config.Bar?.Overlap : null,
                        },
                        text = InitTextOption(plot.Config.Text),
                        tooltip = new _PlotConfigTooltipOption
                        {
                            template = plot.Config.Tooltip.Template
                        },
                    }
                };
                plots.Add(plotOption);
            }
            // The first configured Color legend, if any, serves as the template for the extra
            // color legends added below.
            var plot1 = config.plotAreas[0].legends.Where(l => l.type == LegendType.Color).FirstOrDefault();
            // Candlestick and high-low-open-close plots are not counted when deciding how many
            // color legends are needed.
            var filteredPlots = plots.Where(x => x.type != PageReportModel.DV.ChartType.HighLowOpenClose.ToString() && x.type != PageReportModel.DV.ChartType.Candlestick.ToString());
            // With a Color legend and N counted plots (N > 1), N - 1 copies are added so there is
            // one color legend per counted plot; three line plots and one Color legend give two
            // copies. Copies take the first legend's settings except its template, which stays
            // unset.
            if (plot1 != null && filteredPlots.Count() > 1)
            {
                for (int i = 0; i < filteredPlots.Count() - 1; i++)
                {
                    config.plotAreas[0].legends.Add(
                    new _LegendOption
                    {
                        gradient = new _LegendGradientOption { enabled = false },
                        position = plot1.position,
                        orientation = plot1.orientation,
                        textStyle = plot1.textStyle,
                        titleStyle = plot1.titleStyle,
                        style = plot1.style,
                        padding = plot1.padding,
                        title = plot1.title,
                        type = plot1.type,
                        borderStyle = plot1.borderStyle,
                    });
                }
            }
            else if (plot1 == null && filteredPlots.Count() >= 1)
            {
                // With no Color legend, one bare Color legend with template "{value:g}" is added
                // for each counted plot, so a chart with two bar plots gets two.
                for (int i = 0; i < filteredPlots.Count(); i++)
                {
                    config.plotAreas[0].legends.Add(
                    new _LegendOption
                    {
                        gradient = new _LegendGradientOption { enabled = false },
                        template = "{value:g}",
                        type = LegendType.Color,
                    });
                }
            }

        	// Maps each plot index to whether the display text of the first expression in its
        	// color field contains "VALUESNAME", ignoring case.
        	var PlotsWithPrevMethod = new Dictionary<int, bool>();
			for (int i = 0; i < chart.Plots.Count; i++)
			{
        	// Null when the plot has no color encoding or the field has no expressions; such plots
        	// are flagged false.
        	var exp = chart.Plots[i].Encodings.Color?.Field.Value.FirstOrDefault();
			if (exp != null && GetDisplayExpression(exp).IndexOf("VALUESNAME", StringComparison.OrdinalIgnoreCase) >= 0)
			{
				PlotsWithPrevMethod.Add(i, true);
			}
			else
			{
				PlotsWithPrevMethod.Add(i, false);
			}
			}

			// For each flagged plot i, finds the i-th Color legend and replaces it with a bare
			// Color legend whose titlePosition is None. With plots [A, B], only B flagged, and
			// legends [Color, Size, Color], the second Color legend (index 2) is replaced.
			for(int i = 0; i < PlotsWithPrevMethod.Count; i++)
			{
				bool poo = true;
				// Every index from 0 to Count - 1 was added above, so poo always receives the
				// stored flag rather than its initial true.
				PlotsWithPrevMethod.TryGetValue(i, out poo);
				int ki = 0;
				for(int j = 0; j < config.plotAreas[0].legends.Count; j++){
				if (config.plotAreas[0].legends[j].type == LegendType.Color) {
					if (ki == i && poo == true){
						config.plotAreas[0].legends[j] = new _LegendOption
						{
                        	gradient = new _LegendGradientOption { enabled = false },
                        	title = "STUBTITLE",
                        	titlePosition = Position.None,
                        	type = LegendType.Color,
                   		};
               		}
               	// ki counts Color legends only, so ki matches the plot index when the loop reaches
               	// the corresponding color legend.
               	ki = ki + 1;
               		}
               	}
			}

            // Deferred LINQ query over the final plot list, re-evaluated for each axis below.
            var allPlotNames = plots.Select(plot => plot.name);
            foreach (var axis in config.plotAreas.SelectMany(plotArea => plotArea.axes))
            {
                // Drops axis references to plot names that have no plot option; the match is exact
                // and case-sensitive against the trimmed names.
                axis.plots = axis.plots.Where(nm => allPlotNames.Any(x => x == nm)).ToList();
                if (axis.type == AxisType.Value)
                {
                    // Plot types were written with ChartType.ToString(), so Enum.Parse turns them
                    // back into ChartType values.
                    var axisPlotTypes = plots.Where(plotOption => axis.plots.Contains(plotOption.name)).Select(plot => (PageReportModel.DV.ChartType)Enum.Parse(typeof(PageReportModel.DV.ChartType), plot.type));
                    // A value axis used by any Candlestick or high-low-open-close plot gets the
                    // "YLinearScalePolicyV1" scale policy plugin; every other value axis gets an
                    // empty plugin list.
                    axis.plugins = axisPlotTypes.Where(type => type == PageReportModel.DV.ChartType.Candlestick || type == PageReportModel.DV.ChartType.HighLowOpenClose).Any() ?
                        new List<IConfigPluginOption> //add ScalePolicy
                        {
                            new _ConfigPluginOption
                            {
                                type = "ScalePolicy",
                                name = "YLinearScalePolicyV1"
                            }
                        } : new List<IConfigPluginOption>();
                }
            }
            // All chart data rows go into a single data set, copied into a new list.
            var data = new List<IDataOption>
            {
                new _DataOption
                {
                    values = new List<object>(chart.ChartData)
                }
            };
            return new _DvOption
            {
                config = config,
                plots = plots,
                data = data
            };

        }

        /// <summary>
        /// Builds the position, offset, line position and connecting line settings as a JSON
        /// string, parses it, and passes the root element to _PlotConfigTextOption, then sets the
        /// remaining properties directly. Numbers use the invariant culture so an offset of 1.5 is
        /// written as 1.5, not 1,5, which would not parse. The result always holds exactly one text
        /// option.
        /// </summary>
        private static List<IPlotConfigTextOption> InitTextOption(ITextConfig textConfig)
        {
            // The connecting line color is written as an rgb string; the dash array has its quotes
            // trimmed so it fits inside the JSON string literal.
            string color = ColorExtension.ToColor(textConfig.ConnectingLine.DefaultBorderColor).ToRgbString();
            string connectingLineOption = "\"connectingLine\":{ \"stroke\":\"" + color + "\",\"strokeDasharray\":\"" + GetDashArray(textConfig.ConnectingLine).Trim('\"') + "\",\"strokeWidth\":" + GetStrokeWidth(textConfig.ConnectingLine).ToString(CultureInfo.InvariantCulture) + "}";
            string textOption = "{\"position\":\"" + textConfig.TextPosition.ToString() + "\",\"offset\":" + textConfig.Offset.ToString(CultureInfo.InvariantCulture) + ",\"linePosition\":\"" + textConfig.LinePosition.ToString() + "\"," + connectingLineOption + "}";
            var numberConfig = new _PlotConfigTextOption(JsonDocument.Parse(textOption).RootElement)
            {
                overlappingLabels = ParseEnum<OverlappingLabels>(textConfig.OverlappingLabels.ToString()),
                style = GetStyle(textConfig.Style),
                textStyle = GetTextStyle(textConfig.Style),
                template = textConfig.Template,
            };
            return new List<IPlotConfigTextOption>() { numberConfig };
        }

        /// <summary>
        /// Backslash-escapes ',' and '&gt;' in the expression's display name, because
        /// GetSimpleFieldEncoding joins expressions with ',' and GetCategoryEncoding joins levels
        /// with '&gt;'; "a,b" becomes "a\,b".
        /// </summary>
        private static string GetDisplayExpression(ExpressionInfo exp)
        {
            return Regex.Replace(exp.GetDisplayName(), "[,>]", m => @"\" + m.Value);
        }

        /// <summary>
        /// Returns an empty list for a null or empty template, without the value encodings.
        /// Otherwise the list begins with one entry per value encoding and then adds one entry per
        /// non-predefined template token, resolved case-insensitively against contentencodings for
        /// its field text and aggregate. An unresolved token is used as the field with no
        /// aggregate. Duplicates are kept, so "{Sales}" with a Sales value encoding appears twice.
        /// </summary>
        private static List<IContentEncodingOption> TemplateFields(string template, List<IContentEncodingOption> contentencodings,
            List<IValueEncodingOption> valueEncodings)
        {
            if (string.IsNullOrEmpty(template))
            {
                return new List<IContentEncodingOption>();
            }

            var result = new List<IContentEncodingOption>();

            if (valueEncodings != null)
            {
                foreach (var ve in valueEncodings)
                {
                    // A stock encoding is represented by its close field, so a template shows the
                    // closing value.
                    if (ve is IStockFieldValueEncodingOption stockField)
                    {
                        result.Add(new _ContentEncodingOption
                        {
                            field = stockField.field.close.ToString(),
                            aggregate = stockField.aggregate
                        });
                    }
                    else if (ve is IRangeFieldValueEncodingOption rangeField)
                    {
                        result.Add(new _ContentEncodingOption
                        {
                            field = rangeField.field.upper.ToString(),
                            aggregate = rangeField.aggregate
                        });
                    }
                    else
                    {
                        // GetValuesEncoding only produces stock, range and fields encodings, so
                        // anything else reaching this cast is a fields encoding.
                        result.Add(new _ContentEncodingOption
                        {
                            field = ((IFieldsValueEncodingOption)ve).field.ToString(),
                            aggregate = ((IFieldsValueEncodingOption)ve).aggregate
                        });
                    }
                }
            }

            // Deferred: the regex runs when the loop below enumerates the tokens.
            var tokens = template.ObtainTokens();
            foreach (var token in tokens.Where(x => !PredefinedNames.Contains(x, StringComparer.InvariantCultureIgnoreCase)))
            {
                // Reuses the encoding's own spelling of the field, so "{sales}" maps to an
                // encoding whose field is "Sales".
                var encoding = contentencodings?.FirstOrDefault(y => string.Compare(token, y.field, StringComparison.InvariantCultureIgnoreCase) == 0);
                result.Add(new _ContentEncodingOption
                {
                    field = encoding?.field ?? token,
                    aggregate = encoding?.aggregate
                });
            }

            return result;
        }

        /// <summary>
        /// Turns each non-predefined token in a template into a field expression: "{Sales:n2} in
        /// {Region}" gives "= Fields!Sales.Value" and "= Fields!Region.Value". When a content
        /// encoding matches the token case-insensitively, its field text is used in place of the
        /// token. A null or empty template gives an empty array.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public static ExpressionInfo[] TemplateExpressions(string template, PageReportModel.DV.PlotEncodings encodings)
        {
            if (string.IsNullOrEmpty(template))
            {
                return new ExpressionInfo[0];
            }

            var tokens = template.ObtainTokens();
            var names = tokens.Where(x => !PredefinedNames.Contains(x, StringComparer.InvariantCultureIgnoreCase));
            var encodingOption = GetContentEncoding(encodings);

            var result = new List<ExpressionInfo>();
            foreach (var name in names)
            {
                var enc = encodingOption.FirstOrDefault(y => string.Compare(name, y.field, StringComparison.InvariantCultureIgnoreCase) == 0);
                result.Add(ExpressionInfo.FromString($"= Fields!{enc?.field ?? name}.Value"));
            }
            return result.ToArray();
        }

        /// <summary>
        /// Collects content encodings in the order values, details, category, color, shape, size.
        /// Values that are not simple fields and details with a null field get an empty field; a
        /// category is added whenever one exists. Color, shape and size are added only when their
        /// field is not blank.
        /// </summary>
        private static List<IContentEncodingOption> GetContentEncoding(PageReportModel.DV.PlotEncodings encodings)
        {
            var list = new List<IContentEncodingOption>();

            if (encodings.Values != null)
            {
                list.AddRange(encodings.Values.Select(t => new _ContentEncodingOption
                {
                    field = (t.Field as PageReportModel.DV.SimpleField) is var sf && sf != null
                        ? GetSimpleFieldEncoding(sf)
                        : string.Empty,
                    aggregate = GetAggregateValue(t.Aggregate)
                }));
            }
            if (encodings.Details != null)
            {
                list.AddRange(encodings.Details.Select(t=>new _ContentEncodingOption
                {
                    field = t.Field is { } f ? GetSimpleFieldEncoding(f) : string.Empty
                }));
            }

            if (encodings.Category != null)
            {
                list.Add(new _ContentEncodingOption
                {
                    field = GetSimpleFieldEncoding(encodings.Category?.Field)
                });
            }

            var encoding = GetContentEncoding(encodings.Color);
            if (encoding != null)
                list.Add(encoding);
            encoding = GetContentEncoding(encodings.Shape);
            if (encoding != null)
                list.Add(encoding);
            encoding = GetContentEncoding(encodings.Size);
            if (encoding != null)
                list.Add(encoding);

            return list;
        }

        /// <summary>
        /// A null encoding does not match the property pattern, so the field is null and no entry
        /// is returned; a blank field also returns null, so an unused encoding adds nothing to the
        /// list.
        /// </summary>
        private static _ContentEncodingOption GetContentEncoding(PageReportModel.DV.AggregateEncoding encodings)
        {
            var field = encodings switch
            {
                {Field: var e} => GetSimpleFieldEncoding(e),
                _ => null
            };

            return string.IsNullOrWhiteSpace(field)
                ? null
                : new _ContentEncodingOption
                {
                    field = field,
                    aggregate = GetAggregateValue(encodings?.Aggregate)
                };
        }

        /// <summary>
        /// Extension used on template strings; yields only group 1 of each regex match, so
        /// "{Sales:n2} {Region}" yields "Sales" and "Region".
        /// </summary>
        private static IEnumerable<string> ObtainTokens(this string originalString)
        {
            foreach (Match match in RegExp.Matches(originalString))
                yield return match.Groups[1].Value;
        }

        /// <summary>
        /// Maps each value encoding to one of three kinds: a complex field with lower or upper
        /// subfields becomes a range encoding, one with close or open becomes a stock encoding, and
        /// a simple field becomes a fields encoding. A complex field with none of those keys
        /// matches no branch and adds nothing. excludeNulls is true only for Area and Line plots
        /// whose ShowNulls is Zero or Gap; a Bar plot always gets false.
        /// </summary>
        private static List<IValueEncodingOption> GetValuesEncoding(IPlot plot, IList<PageReportModel.DV.ValueAggregateEncoding> ValueAggregateEncodings)
        {
            var list = new List<IValueEncodingOption>();
            bool excludeNulls = plot.Type switch
            {
                PageReportModel.DV.ChartType.Area or PageReportModel.DV.ChartType.Line =>
                    ParseEnum<ShowNulls>(plot.Config.ShowNulls.ToString()) switch
                    {
                        ShowNulls.Zero => true,
                        var showNulls => showNulls == ShowNulls.Gap
                    },
                _ => false
            };
            foreach (PageReportModel.DV.ValueAggregateEncoding encoder in ValueAggregateEncodings)
            {
                // The range test runs first, so a complex field with both upper and close
                // subfields is treated as a range.
                if (encoder.Field.Type == PageReportModel.DV.EncodingField.FieldType.Complex && IsRangeChart((PageReportModel.DV.ComplexField)encoder.Field))
                {
                    if (encoder.Field is PageReportModel.DV.ComplexField c)
                    {
                        list.Add(new _RangeFieldValueEncodingOption
                        {
                            field = GetRangeFieldEncoding(c),
                            aggregate = GetAggregateValue(encoder.Aggregate),
                            excludeNulls = excludeNulls
                        });
                    }
                }
                else if (encoder.Field.Type == PageReportModel.DV.EncodingField.FieldType.Complex && IsStockChart((PageReportModel.DV.ComplexField)encoder.Field))
                {
                    if (encoder.Field is PageReportModel.DV.ComplexField c)
                    {
                        list.Add(new _StockFieldValueEncodingOption
                        {
                            field = GetStockFieldEncoding(c),
                            aggregate = GetAggregateValue(encoder.Aggregate),
                            excludeNulls = excludeNulls
                        });
                    }
                }
                else
                {
                    if (encoder.Field is PageReportModel.DV.SimpleField field)
                    {
                        list.Add(new _FieldsValueEncodingOption
                        { 
                            field = GetSimpleFieldEncoding(field),
                            aggregate = GetAggregateValue(encoder.Aggregate) ,
                            excludeNulls = excludeNulls
                        });
                    }
                }
            }
            return list;
        }

        private static bool IsStockChart(PageReportModel.DV.ComplexField field)
        {
            // A field holding open but no close still counts as stock; GetStockFieldEncoding then
            // has no close expression to look up.
            return field.Subfields.ContainsKey("close") || field.Subfields.ContainsKey("open");
        }

        private static bool IsRangeChart(PageReportModel.DV.ComplexField field)
        {
            return field.Subfields.ContainsKey("lower") || field.Subfields.ContainsKey("upper");
        }

        /// <summary>
        /// Reads the lower and upper subfields; a missing key leaves its variable null before it is
        /// passed to GetDisplayExpression.
        /// </summary>
        private static IRangeFieldOption GetRangeFieldEncoding(PageReportModel.DV.ComplexField field)
        {
            field.Subfields.TryGetValue("lower", out var low);
            field.Subfields.TryGetValue("upper", out var high);
            return new _RangeFieldOption
            {
                lower = GetDisplayExpression(low),
                upper = GetDisplayExpression(high)
            };
        }

        /// <summary>
        /// Open is optional: when the key is absent it stays null in the option, while low, high
        /// and close are always passed through GetDisplayExpression.
        /// </summary>
        private static IStockFieldOption GetStockFieldEncoding(PageReportModel.DV.ComplexField field)
        {
            field.Subfields.TryGetValue("low", out var low);
            field.Subfields.TryGetValue("high", out  var high);
            field.Subfields.TryGetValue("open", out var open);
            field.Subfields.TryGetValue("close", out var close);
            return new _StockFieldOption
            {
                low = GetDisplayExpression(low),
                high = GetDisplayExpression(high),
                open = open != null ? GetDisplayExpression(open) : null,
                close = GetDisplayExpression(close),
            };
        }

        /// <summary>
        /// A null field gives an empty string; several expressions are joined with ',', and commas
        /// inside an expression were escaped, so [A, "x,y"] gives "A,x\,y".
        /// </summary>
        private static string GetSimpleFieldEncoding(PageReportModel.DV.SimpleField field)
        {
            return field == null ? string.Empty : string.Join(",", field.Value.Select(GetDisplayExpression)); //left ElementsSeparator char ',' hardcoded for simplicity
        }

        /// <summary>
        /// A null encoding gives an empty option; otherwise the category levels are joined with
        /// '&gt;', so Year and Month give "Year&gt;Month".
        /// </summary>
        private static _CategoryEncodingOption GetCategoryEncoding(PageReportModel.DV.CategoryEncoding encoding)
        {
            if (encoding == null)
            {
                return new _CategoryEncodingOption();
            }
            return new _CategoryEncodingOption
            {
                field = string.Join(">", encoding.Field.Value.Select(GetDisplayExpression)),
                sort = GetSorting(encoding) //represents just ICategoryEncodingOption specific part of sorting
            };
        }

        /// <summary>
        /// Without a sorting field, Sort None gives an empty sort and any other value gives only an
        /// order. With a sorting field, the option carries the field, the order and the aggregate
        /// when its name parses into Aggregate; that parse is case-sensitive.
        /// </summary>
        private static ISortEncodingOption GetSorting(PageReportModel.DV.SortingEncoding encoding)
        {
            if (encoding.SortingField.IsNullOrEmpty())
            {
                if (encoding.Sort == PageReportModel.DV.SortType.None)
                {
                    return new _SortEncodingOption(); //empty sorting
                }
                else
                {
                    return new _SortEncodingOption
                    {
                        order = ParseEnum<OrderType>(encoding.Sort.ToString()) //IDetailEncodingOption per axis sorting (only order part)
                    };
                }
            }
            
            _SortEncodingOption sort = new _SortEncodingOption
            {
                field = GetDisplayExpression(encoding.SortingField),
                order = ParseEnum<OrderType>(encoding.Sort.ToString())
            };

            if (Enum.TryParse(encoding.SortingAggregate.ToString(), out Aggregate aggregate))
            {
                sort.aggregate = aggregate;
            }

            return sort;
        }

        /// <summary>
        /// Converts by name, ignoring case; a null or unrecognized group gives Clustered.
        /// </summary>
        private static Group GetGroupValue(PageReportModel.DV.DetailEncoding.GroupType? group)
        {
            var groupValue = Group.Clustered;
            if (group.HasValue)
            {

                if (Enum.TryParse(group.ToString(), true, out Group groupType))
                {
                    groupValue = groupType;
                }
            }
            return groupValue;
        }

        /// <summary>
        /// A null or unrecognized aggregate gives Aggregate.None, so despite the nullable return
        /// type this method never returns null.
        /// </summary>
        private static Aggregate? GetAggregateValue(PageReportModel.DV.AggregateType? aggregate)
        {
            Aggregate? aggregateValue = Aggregate.None;
            if (aggregate.HasValue)
            {

                if (Enum.TryParse(aggregate.ToString(), true, out Aggregate aggregateType))
                {
                    aggregateValue = aggregateType;
                }
            }
            return aggregateValue;
        }

        /// <summary>
        /// Used for header and footer heights, where the value is always set.
        /// </summary>
        private static IValueOption GetValueOption(double value, ValueOptionType valueType)
        {
            return new _ValueOption
            {
                type = valueType,
                value = value
            };
        }

        /// <summary>
        /// Used for axis min and max, where an unset bound stays null.
        /// </summary>
        private static IValueOption GetValueOption(double? value, ValueOptionType valueType)
        {
            return new _ValueOption
            {
                type = valueType,
                value = value
            };
        }

        /// <summary>
        /// Axis units are given as a bare value; NaN comes from ConvertToDouble when the unit is
        /// unset or unparseable.
        /// </summary>
        private static IAxisUnitOption GetAxisUnitOption(double value)
        {
            return new _AxisUnitOption
            {
                value = value
            };
        }

        private static double ConvertToDouble(object value)
        {
            double result = double.NaN;
            if (value == null || value as string == string.Empty)
            {
                return result;
            }
            try
            {
                result = Convert.ToDouble(value);
            }
            catch { }
            return result;
        }

        /// <summary>
        /// Null or an empty string gives null, while a value that fails conversion gives NaN; "2.5"
        /// gives 2.5 under any culture because the invariant culture is used, and "x" gives NaN.
        /// </summary>
        private static double? ConvertToNullableDouble(object value)
        {
            double result = double.NaN;
            if (value == null || value as string == string.Empty)
            {
                return null;
            }
            try
            {
                result = Convert.ToDouble(value, CultureInfo.InvariantCulture);
            }
            catch { }
            return result;
        }

        /// <summary>
        /// Maps a report enum to a chart enum through their shared member name, ignoring case; any
        /// failure, including a null or unknown name, gives default(T), the member whose value is
        /// 0.
        /// </summary>
        private static T ParseEnum<T>(string value)
        {
            try
            {
                return (T)Enum.Parse(typeof(T), value, true);
            }
            catch { }
            return default(T);
        }

        /// <summary>
        /// A border style of "none" in any letter case gives 0; otherwise the border width goes
        /// from twips to pixels, so 30 twips gives 2.
        /// </summary>
        private static float GetStrokeWidth(PageReportStyle style)
        {
            bool noStroke = style.DefaultBorderStyle.ToLower() == "none";
            return (noStroke) ? 0 : style.DefaultBorderWidth.ToTwips() / TwipsPerPx;
        }


        /// <summary>
        /// Applies the same width to all four sides.
        /// </summary>
        private static _StrokeWidthOption GetStrokeWidthOption(PageReportStyle style)
        {
            var width = GetStrokeWidth(style);
            return new _StrokeWidthOption()
            {
                left = width,
                right = width,
                top = width,
                bottom = width
            };
        }

        /// <summary>
        /// Enum.Parse throws for a style name that is not a BorderDrawingStyle member. Solid,
        /// Ridge, Groove and every unlisted style give "1", Dotted "1, 1", Dashed "4, 4", DashDot
        /// "4, 4, 1, 4", and DashDotDot "4, 4, 1, 4, 1, 4".
        /// </summary>
        private static string GetDashArray(PageReportStyle style)
        {
            var borderStyle = (PageReportModel.BorderDrawingStyle)Enum.Parse(typeof(PageReportModel.BorderDrawingStyle), style.DefaultBorderStyle, true);
            switch (borderStyle)
            {
                case PageReportModel.BorderDrawingStyle.Ridge:
                case PageReportModel.BorderDrawingStyle.Groove:
                case PageReportModel.BorderDrawingStyle.Solid:
                    return "1";
                case PageReportModel.BorderDrawingStyle.Dotted:
                    return "1, 1";
                case PageReportModel.BorderDrawingStyle.Dashed:
                    return string.Format("{0}, {1}", 4, 4);
                case PageReportModel.BorderDrawingStyle.DashDot:
                    return string.Format("{0}, {1}, 1, {2}", 4, 4, 4);
                case PageReportModel.BorderDrawingStyle.DashDotDot:
                    return string.Format("{0}, {1}, 1, {2}, 1, {3}", 4, 4, 4, 4);
                default:
                    return "1";
            }
        }

        /// <summary>
        /// Font style parses case-insensitively and font weight case-sensitively; a failed parse
        /// leaves that enum at its default. The weight is sent as the enum's numeric value and the
        /// size is converted to points, both as strings.
        /// </summary>
        private static _TextStyleOption GetTextStyle(PageReportStyle style)
        {
            Enum.TryParse(style.FontStyle, true, out DataVisualization.Options.FontStyle fontStyle);
            Enum.TryParse(style.FontWeight, out PageReportModel.FontWeight fw);
            return new _TextStyleOption
            {
                color = style.Color,
                fontFamily = style.FontFamily,
                fontSize = style.FontSize.ToPoints().ToString(),
                fontStyle = new DataVisualization.Options.FontStyle?(fontStyle),
                fontWeight = ((int)fw).ToString(),
                textDecoration = GetTextDecorationOption(style)
            };
        }

        /// <summary>
        /// A null axis format falls back to "g".
        /// </summary>
        private static IFormatOption GetAxisFormatOption(string format)
        {
            return new _FormatOption
            {
                value = format ?? "g"
            };
        }

        /// <summary>
        /// Repeats the text style fields and adds the style's paddings in pixels.
        /// </summary>
        private static _LabelStyleOption GetLabelStyle(PageReportStyle style)
        {
            var textOption = GetTextStyle(style);
            return new _LabelStyleOption
            {
                color = textOption.color,
                fontFamily = textOption.fontFamily,
                fontSize = textOption.fontSize,
                fontStyle = textOption.fontStyle,
                fontWeight = textOption.fontWeight,
                padding = GetPaddings(style),
                textDecoration = GetTextDecorationOption(style)
            };
        }

        /// <summary>
        /// Each flag is a case-insensitive substring test, so one value can set several, such as
        /// "Underline, LineThrough".
        /// </summary>
        private static _TextDecorationOption GetTextDecorationOption(PageReportStyle style)
        {
            return new _TextDecorationOption
            {
                lineThrough = style.TextDecoration.ToLowerInvariant().Contains("linethrough"),
                underline = style.TextDecoration.ToLowerInvariant().Contains("underline"),
                overline = style.TextDecoration.ToLowerInvariant().Contains("overline")
            };
        }

        /// <summary>
        /// Stroke color, width and dash pattern all come from the style's default border settings.
        /// </summary>
        private static _LineStyleOption GetLineStyle(PageReportStyle style)
        {
            return new _LineStyleOption
            {
                stroke = GetColorOption(style.DefaultBorderColor),
                strokeWidth = GetStrokeWidth(style),
                strokeDasharray = GetDashArray(style)
            };
        }

        /// <summary>
        /// Opacity applies to both the fill and the stroke, and symbol opacity to both the symbol
        /// fill and its stroke. Empty colors are left null. The symbol stroke color and dash array
        /// are set only when the symbol border style is not "none".
        /// </summary>
        private static _DataPointStyleOption GetDataPointStyle(PageReportStyle style, PageReportStyle symbolStyle, PageReportModel.DV.SymbolShape symbolShape, double opacity, double symbolOpasity)
        {
            bool symbolBoarder = symbolStyle.DefaultBorderStyle.ToLower() != "none";
            var option = new _DataPointStyleOption
            {
                opacity = new double?(opacity),
                fill = string.IsNullOrEmpty(style.BackgroundColor) ? null : GetColorOption(style.BackgroundColor),
                stroke = string.IsNullOrEmpty(style.DefaultBorderColor) ? null : GetColorOption(style.DefaultBorderColor),
                strokeWidth = GetStrokeWidthOption(style),
                strokeDasharray = GetDashArray(style),
                strokeOpacity = new double?(opacity),
                symbolOpacity = new double?(symbolOpasity),
                symbolShape = GetSymbolShape(symbolShape),
                symbolFill = string.IsNullOrEmpty(symbolStyle.BackgroundColor) ? null : GetColorOption(symbolStyle.BackgroundColor),
                symbolStroke = symbolBoarder && !string.IsNullOrEmpty(symbolStyle.DefaultBorderColor) ? GetColorOption(symbolStyle.DefaultBorderColor) : null,
                symbolStrokeWidth = GetStrokeWidth(symbolStyle),
                symbolStrokeDasharray = symbolBoarder ? GetDashArray(symbolStyle) : null,
                symbolStrokeOpacity = new double?(symbolOpasity)
            };

            // Without a symbol border the width is cleared to null, not the 0 that GetStrokeWidth
            // returned for "none".
            if (!symbolBoarder)
            {
                option.symbolStrokeWidth = null;
            }

            return option;
        }

        /// <summary>
        /// Callers pass an icon color only for Shape and Size legends. The fill is always set,
        /// while backgroundColor is null when no background color is given.
        /// </summary>
        private static ILegendStyleOption GetLegendStyle(PageReportStyle style, string legendIconColor = null)
        {
            return new _LegendStyleOption
            {
                backgroundColor = string.IsNullOrEmpty(style.BackgroundColor) ? null : GetColorOption(style.BackgroundColor),
                fill = GetColorOption(style.BackgroundColor),
                iconColor = string.IsNullOrEmpty(legendIconColor) ? null : GetColorOption(legendIconColor),
                stroke = GetColorOption(style.DefaultBorderColor),
                strokeDasharray = GetDashArray(style),
                strokeWidth = GetStrokeWidth(style)
            };
        }

        private static IPaletteItemOption GetPaletteItemOption(string value)
        {
            return new _PaletteItemOption
            {
                color = GetColorOption(value)
            };
        }

        /// <summary>
        /// Parses the color string with ColorExtension.ToColor and writes it as a CSS rgba string
        /// of its R, G, B and A components as stored.
        /// </summary>
        private static IColorOption GetColorOption(string value)
        {
            var c = ColorExtension.ToColor(value);
            return new _CssColorOption
            {
                color = $"rgba({c.R},{c.G},{c.B},{c.A})"
            };
        }

        /// <summary>
        /// Background color drives both backgroundColor and fill; the stroke uses the default
        /// border settings.
        /// </summary>
        private static _StyleOption GetStyle(PageReportStyle style)
        {
            return new _StyleOption
            {
                backgroundColor = GetColorOption(style.BackgroundColor),
                fill = GetColorOption(style.BackgroundColor),
                stroke = GetColorOption(style.DefaultBorderColor),
                strokeDasharray = GetDashArray(style),
                strokeWidth = GetStrokeWidth(style)
            };
        }

        /// <summary>
        /// Each side goes from twips to pixels, so a left padding of 30 twips becomes 2.
        /// </summary>
        private static _PaddingOption GetPaddings(PageReportStyle style)
        {
            return new _PaddingOption
            {
                left = style.PaddingLeft.ToTwips() / TwipsPerPx,
                right = style.PaddingRight.ToTwips() / TwipsPerPx,
                top = style.PaddingTop.ToTwips() / TwipsPerPx,
                bottom = style.PaddingBottom.ToTwips() / TwipsPerPx
            };
        }

        /// <summary>
        /// A Custom palette is used only when it has at least one non-empty entry, and then every
        /// entry is mapped, empty ones included; otherwise the Office palette is used. Any other
        /// palette is read by reflection from the public static field of _Palettes with the same
        /// name, and a missing field or a value that is not string[] gives null.
        /// </summary>
        private static List<IPaletteItemOption> GetPallete(IChart chart)
        {
            if (chart.Palette == PageReportModel.DV.ChartPalette.Custom)
            {
                return chart.CustomPalette != null && chart.CustomPalette.Any(s => !string.IsNullOrEmpty(s))
                    ? chart.CustomPalette.Select(x => GetPaletteItemOption(x)).ToList()
                    : _Palettes.Office.Select(x => GetPaletteItemOption(x)).ToList();
            }
            return (typeof(_Palettes).GetField(chart.Palette.ToString(), System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public)
                    is { } pfi ? pfi.GetValue(null) as string[] : null)?
                    .Select(x => GetPaletteItemOption(x)).ToList();
        }

        /// <summary>
        /// Default gives null; any other shape is passed by its enum name.
        /// </summary>
        private static string GetSymbolShape(PageReportModel.DV.SymbolShape symbolShape)
        {
            return symbolShape == PageReportModel.DV.SymbolShape.Default ? (string)null : symbolShape.ToString();
        }

        /// <summary>
        /// Registers one clickable area per data point of each plot that has an action or a tooltip
        /// template. The chart's Actions are cleared first, even when there is no interactivity
        /// list or no plots. Only pane 0 of each plot area is read, and plots and points are walked
        /// from last to first, so areas are added in reverse drawing order. Each area's key has the
        /// form id_{plotArea}_{plot}_{point}, e.g. id_0_1_4, and it is also the key of the action
        /// in iChart.Actions.
        /// </summary>
        private static void FillInteractivityMap(IChart iChart, IDvModel dvModel, RenderArea area, RectangleF bounds)
        {
            var interactivityAreas = area?.InteractivityAreas;
            iChart.Actions?.Clear();
            if (interactivityAreas == null)
            {
                return;

            }
            // Actions need the rendering context of ChartInternal, so other IChart implementations
            // and charts without plots get no areas.
            if (!(iChart is ChartInternal si) || si.Plots.Count == 0)
            {
                return;
            }
            for (int plotAreaIndex = 0; plotAreaIndex < dvModel.plotAreas.Count; plotAreaIndex++)
            {
                for (int plotIndex = dvModel.plotAreas[plotAreaIndex].plotsPanes[0].plots.Count - 1; plotIndex >= 0; plotIndex--)
                {
                    // Model plots are matched to report plots by name; a model plot with no report
                    // plot of that name is skipped.
                    var plot = si.Plots.FirstOrDefault(x => x.Name == dvModel.plotAreas[plotAreaIndex].plotsPanes[0].plots[plotIndex].name);
                    if (plot == null)
                    {
                        continue;
                    }
                    var plotAction = plot.Config.Action;
                    var tooltip = plot.Config.Tooltip.Template;
                    // A plot with neither an action nor a tooltip template contributes no areas.
                    if (ActionHelper.IsEmpty(plotAction) && string.IsNullOrEmpty(tooltip))
                    {
                        continue;
                    }

                    var points = dvModel.plotAreas[plotAreaIndex].plotsPanes[0].plots[plotIndex].points;
                    for (var pointIndex = points.Count - 1; pointIndex >= 0; pointIndex--)
                    {
                        var point = points[pointIndex];
                        // Points whose first item is not a DataPointItem with a data scope get no
                        // area.
                        var dataScope = (point.items.FirstOrDefault() as DataPointItem)?.DataScope;
                        if (dataScope != null)
                        {
                            var key = $"id_{plotAreaIndex}_{plotIndex}_{pointIndex}";
                            // CreateRegion for donut pie will not give correct path
                            var region = RegionEx.CreateRegion(GetInteractiveRegion(point, bounds));
                            // A single donut point is rebuilt as the outer circle minus the inner
                            // circle, so the hole in the middle is not clickable.
                            if (points.Count == 1 &&
                                ((_CartesianPointView)point.queryInterface("IShapeModel"))._shape() is _DonutShape
                                )
                            {
                                region = new RegionEx();
                                region.Union(GetOuterCircleDonutPath(point, bounds));
                                region.Exclude(GetInnerCircleDonutPath(point, bounds));
                            }
                            // Each point gets its own action, created from the plot's action and
                            // the point's data scope.
                            var action = si.RenderingContext.CreateAction(si, plotAction, dataScope as IDataScopeInternal);
                            if (iChart.Actions != null)
                            {
                                iChart.Actions[key] = action;
                            }
                            // The point's tooltip HTML is reduced by ParseTooltipHtml; the tooltip
                            // id has the form "{plot}-{point}-0".
                            string template = (string)((ITooltipInfo)point.queryInterface("ITooltipInfo")).html();
                            var t = new Tooltip(string.Format("{0}-{1}-0", plotIndex, pointIndex), string.Empty, ParseTooltipHtml(template));
                            var interactiveArea = new InteractiveArea(key, region, action, t);
                            interactivityAreas.Add(interactiveArea);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Null gives null. Otherwise the first "&lt;div&gt;...&lt;/div&gt;&lt;/div&gt;" match
        /// loses its leading "&lt;div&gt;" (5 characters) and trailing "&lt;/div&gt;&lt;/div&gt;"
        /// (12 characters), 17 in total: "&lt;div&gt;Sales: 5&lt;/div&gt;&lt;/div&gt;" gives
        /// "Sales: 5". Without a match the HTML is returned unchanged.
        /// </summary>
        private static string ParseTooltipHtml(string htmltooltip)
        {
            if (htmltooltip == null)
            {
                return null;
            }

            Regex regex = new Regex("<div>(.*?)</div></div>");
            Match match = regex.Match(htmltooltip);
            string tooltipText = match.Success ? match.Value.Substring(5, match.Value.Length - 17) : null;
            return tooltipText ?? htmltooltip;
        }

        /// <summary>
        /// The arc's bounding box is the square of side 2 * radius around the center, in twips and
        /// offset by the bounds origin; a 50-pixel radius gives a 1500-twip square. Angles go from
        /// radians to degrees.
        /// </summary>
        private static PathEx GetOuterCircleDonutPath(IPointModel point, RectangleF area)
        {
            PathEx returnValue = new PathEx();
            var shape = (_DonutShape)((_CartesianPointView)point.queryInterface("IShapeModel"))._shape();
            returnValue.AddArc(
                (float)(shape.center.x - shape.radius) * TwipsPerPx + area.Left,
                (float)(shape.center.y - shape.radius) * TwipsPerPx + area.Top,
                (float)shape.radius * 2 * TwipsPerPx,
                (float)shape.radius * 2 * TwipsPerPx,
                (float)(shape.startAngle * 180 / Math.PI),
                (float)(shape.sweepAngle * 180 / Math.PI)
            );
            returnValue.CloseFigure();
            return returnValue;
        }

        /// <summary>
        /// The inner arc starts at the end angle and sweeps backwards, so it runs opposite to the
        /// outer arc.
        /// </summary>
        private static PathEx GetInnerCircleDonutPath(IPointModel point, RectangleF area)
        {
            PathEx returnValue = new PathEx();
            var shape = (_DonutShape)((_CartesianPointView)point.queryInterface("IShapeModel"))._shape();
            returnValue.AddArc(
                (float)(shape.center.x - shape.innerRadius) * TwipsPerPx + area.Left,
                (float)(shape.center.y - shape.innerRadius) * TwipsPerPx + area.Top,
                (float)shape.innerRadius * 2 * TwipsPerPx,
                (float)shape.innerRadius * 2 * TwipsPerPx,
                (float)((shape.startAngle + shape.sweepAngle) * 180 / Math.PI),
                (float)(-shape.sweepAngle * 180 / Math.PI)
                );
            returnValue.CloseFigure();
            return returnValue;
        }

        /// <summary>
        /// Converts the point's shape to a path in twips on the page: rectangles and polygons
        /// directly, lines as an open polyline, and donut segments as an outer arc closed either
        /// through the center or along the inner arc. Shape types not listed give an empty path.
        /// Stock points also get their wick rectangles added.
        /// </summary>
        private static PathEx GetInteractiveRegion(IPointModel point, RectangleF area)
        {
            var returnValue = new PathEx();
            var shape = ((_CartesianPointView)point.queryInterface("IShapeModel"))._shape();

            switch (shape)
            {
                case _RectangleShape _rectangleShape:
                    returnValue.AddRectangle(new RectangleF(
                    (float)_rectangleShape.leftTop.x * TwipsPerPx + area.Left,
                    (float)_rectangleShape.leftTop.y * TwipsPerPx + area.Top,
                    (float)(_rectangleShape.size.width * TwipsPerPx),
                    (float)(_rectangleShape.size.height * TwipsPerPx)
                    ));
                    break;

                case _PolygonShape _polygonShape:
                    returnValue.AddPolygon(_polygonShape.points.Select(p =>
                        new PointF((float)p.x * TwipsPerPx + area.Left, (float)p.y * TwipsPerPx + area.Top)).ToArray());
                    break;

                case _LineShape _lineShape:
                    returnValue.AddLines(_lineShape.points.Select(p =>
                        new Vector2((float)p.x * TwipsPerPx + area.Left, (float)p.y * TwipsPerPx + area.Top)).ToArray());
                    break;

                case _DonutShape _donutShape:
                    returnValue.AddArc(
                        (float)(_donutShape.center.x - _donutShape.radius) * TwipsPerPx + area.Left,
                        (float)(_donutShape.center.y - _donutShape.radius) * TwipsPerPx + area.Top,
                        (float)_donutShape.radius * 2 * TwipsPerPx,
                        (float)_donutShape.radius * 2 * TwipsPerPx,
                        (float)(_donutShape.startAngle * 180 / Math.PI),
                        (float)(_donutShape.sweepAngle * 180 / Math.PI)
                    );
                    // An inner radius under 1 pixel is treated as a pie slice.
                    if (_donutShape.innerRadius < 1)
                    {
                        // A slice smaller than a full circle is closed through the center to form
                        // a wedge; a full circle needs no line to the center.
                        if (_donutShape.sweepAngle < 2 * Math.PI)
                        {
                            returnValue.AddLineTo(new Vector2((float)_donutShape.center.x * TwipsPerPx + area.Left, (float)_donutShape.center.y * TwipsPerPx + area.Top));
                        }
                    }
                    else
                    {
                        // For a ring segment the inner arc is traced in reverse, so CloseFigure
                        // joins the two arc ends into one band.
                        returnValue.AddArc(
                            (float)(_donutShape.center.x - _donutShape.innerRadius) * TwipsPerPx + area.Left,
                            (float)(_donutShape.center.y - _donutShape.innerRadius) * TwipsPerPx + area.Top,
                            (float)_donutShape.innerRadius * 2 * TwipsPerPx,
                            (float)_donutShape.innerRadius * 2 * TwipsPerPx,
                            (float)((_donutShape.startAngle + _donutShape.sweepAngle) * 180 / Math.PI),
                            (float)(-_donutShape.sweepAngle * 180 / Math.PI)
                        );
                    }
                    returnValue.CloseFigure();
                    break;
            }

            if (point is IStockPointModel)
            {
                returnValue.AddPath(GetLinesStockPath(point, area));
            }

            return returnValue;
        }

        /// <summary>
        /// Adds the wick rectangles of a candlestick or high-low point around the body rectangle.
        /// Each wick is 45 twips (3 pixels) wide, and its length scales the price gap by the body's
        /// pixels per price unit, body height / |open - close|.
        /// </summary>
        private static PathEx GetLinesStockPath(IPointModel point, RectangleF area)
        {
            var stockPointCartesianLines = (IStockPointModel)point;
            var returnValue = new PathEx();
            var shape = (_CartesianPointView)point.queryInterface("IShapeModel");
            {
                switch (point)
                {
                    case IStockPointModel pointModel:
                        
                        _RectangleShape rectangleShape = (_RectangleShape)shape._shape();
                        {
                            Number open = stockPointCartesianLines.open;
                            Number close = stockPointCartesianLines.close;
                            Number high = stockPointCartesianLines.high;
                            Number low = stockPointCartesianLines.low;
                            // Horizontal center of the body minus 1 pixel, so the 3-pixel wick
                            // sits roughly centered on it.
                            var x = (float)(rectangleShape.leftTop.x + (rectangleShape.rightTop.x - rectangleShape.leftTop.x) / 2) - 1;

                            if (open < high)
                            {
                                // With the body from y=80 to y=100 (20 pixels), open 10, close 20
                                // and high 25, the wick extends 20 * 15 / 10 = 30 pixels, so lineY
                                // = 80 - 30 = 50 and the rectangle runs from 50 to 80.
                                var lineY = (float)((rectangleShape.leftTop.y - (Math.Abs(rectangleShape.leftTop.y - rectangleShape.rightBottom.y) * ((high - open)) / Math.Abs((double)(open - close)))));
                                returnValue.AddRectangle(new RectangleF((float)x * TwipsPerPx + area.Left,
                                                                     (float)lineY * TwipsPerPx + area.Top,
                                                                     (float)45,
                                                                     (float)(rectangleShape.leftTop.y - lineY) * TwipsPerPx));
                            }

                            if (close > low)
                            {
                                // The lower wick starts at the body's bottom edge; with the same
                                // 20-pixel body, close 20 and low 5, it extends 20 * 15 / 10 = 30
                                // pixels.
                                var lineY = (float)(rectangleShape.rightBottom.y + Math.Abs(rectangleShape.leftTop.y - rectangleShape.rightBottom.y) * (close - low) / Math.Abs((double)(open - close)));
                                returnValue.AddRectangle(new RectangleF((float)x * TwipsPerPx + area.Left,
                                                                     (float)rectangleShape.rightBottom.y * TwipsPerPx + area.Top,
                                                                     (float)45,
                                                                     (float)(lineY - rectangleShape.rightBottom.y) * TwipsPerPx));
                            }
                        }
                        break;
                }
            }

            return returnValue;
        }
    }
}
