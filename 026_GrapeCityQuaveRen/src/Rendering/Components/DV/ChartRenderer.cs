/*
 * Turns a report chart definition into a DVOption for the DataVisualization engine, draws it with
 * FlexDV onto a drawing canvas, and then builds clickable and tooltip regions from the shapes the
 * engine laid out. Render first registers a string formatting plugin under a fixed id. It then
 * builds the option through CreateDvOption, which relies on many small style, encoding and enum
 * helpers, runs Layout before Render, and passes the resulting model to FillInteractivityMap. The
 * option and the engine work in pixels, which are twips divided by 15. The region builders
 * multiply by 15 and add the bounds origin to get back to report twips. WriteData serializes the
 * same option, together with an id-to-link map, as JSON for a client-side chart.
 */
using DataVisualization;
using DataVisualization.core;
using DataVisualization.Financial.models;
using DataVisualization.models;
using DataVisualization.options;
using DataVisualization.plugins;
using GrapeCity.QuaveRen;
using GrapeCity.QuaveRen.Core.Rendering.Charts;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.PageReportModel.DV;
using GrapeCity.QuaveRen.Rdl.Tools;
using GrapeCity.QuaveRen.Rendering.Components.Interfaces;
using GrapeCity.QuaveRen.Rendering.Text;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Dynamic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using FontStyle = DataVisualization.FontStyle;
using Group = DataVisualization.Group;
using HAlign = DataVisualization.HAlign;
using VAlign = DataVisualization.VAlign;
using TickMark = DataVisualization.TickMark;
using AxisPosition = DataVisualization.AxisPosition;
using ValueScaleType = DataVisualization.ValueScaleType;
using AxisType = DataVisualization.AxisType;
using Orientation = DataVisualization.Orientation;
using Position = DataVisualization.Position;
using LegendType = DataVisualization.LegendType;
using ShowNulls = DataVisualization.ShowNulls;
using ClippingMode = DataVisualization.ClippingMode;
using LineAspect = DataVisualization.LineAspect;
using LinePosition = DataVisualization.LinePosition;
using OverlappingLabels = DataVisualization.OverlappingLabels;
using TextPosition = DataVisualization.TextPosition;
using AxisOverlappingLabels = DataVisualization.AxisOverlappingLabels;
using FontWeight = GrapeCity.QuaveRen.Drawing.FontWeight;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.DV;

namespace GrapeCity.QuaveRen.Rendering.Components.DV
{
    /// <summary>
    /// Static class provide drawing instructions for chart.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public static partial class ChartRenderer
    {
        #region public static fields

        ///<summary>This field can be used to debug the state of the DvOption.</summary>
        ///<remarks>It is only invoked when a layout area is given.</remarks>
        public static Action<string, string> DebugDvChart;
        #endregion

        /// <summary>
        /// Twips per engine pixel: 1440 twips per inch over 96 pixels per inch. Every twip-to-pixel
        /// conversion divides by this value and every region builder multiplies by it, so 4500
        /// twips become 300 px and 300 px become 4500 twips again.
        /// </summary>
        internal const float TwipsPerPx = 15f;

        /// <summary>
        /// Factory that the engine's formatting registry calls create on. Each formatter it hands
        /// out is bound to the text layout service passed to this constructor.
        /// </summary>
        private class StringFormattingPlugin : IStringFormattingPlugin
        {
            readonly ITextLayoutService _textLayoutService;
            public StringFormattingPlugin(ITextLayoutService textLayoutService)
            {
                _textLayoutService = textLayoutService;
            }

            /// <summary>
            /// Returns a new formatter on each call; all of them share the one service held by the
            /// plugin.
            /// </summary>
            public IStringFormatting create()
            {
                return new StringFormatting(_textLayoutService);
            }

            private class StringFormatting : IStringFormatting
            {
                readonly ITextLayoutService _textLayoutService;
                public StringFormatting(ITextLayoutService textLayoutService)
                {
                    _textLayoutService = textLayoutService;
                }

                /// <summary>
                /// Reduces the value to a plain object before formatting. It unwraps MultiType
                /// layers, and it turns the engine's DateTime back into the value it was built
                /// from, so the report's formatting service sees ordinary values. If the service is
                /// null, the ?. yields null and the value's own ToString is used.
                /// </summary>
                public string format(String format, object obj)
                {
                    // A MultiType may wrap another MultiType, so the loop keeps unwrapping until
                    // the held value is something else.
                    while (obj is MultiType mt)
                    {
                        obj = mt._Value;
                    }
                    if (obj is global::DataVisualization.core.DateTime dateTime)
                    {
                        obj = dateTime.Original();
                    }
                    return ((IFormattingService)_textLayoutService)?.Format(obj, format) ?? obj.ToString();
                }

                /// <summary>
                /// The percentage flag is not consulted. Numbers get the standard "n0" format,
                /// which uses group separators and no decimals. Every other data type gets "g".
                /// </summary>
                public String defaultFormat(DataType dataType, Boolean percentage)
                {
                    return dataType == DataType.Number ? "n0" : "g";
                }
            }
        }

        #region Render chart
        /// <summary>
        /// Draws the chart inside bounds, which are in twips, and returns the engine's model. When
        /// the layout area is an InteractiveLayoutArea, it also appends hit regions and tooltips to
        /// that area and fills the chart's Actions map.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        internal static ChartModel Render(IChart chart, ITextMetricsProvider metricsProvider, IDrawingCanvas canvas,
            ILayoutArea area, RectangleF bounds, ITextLayoutService textLayoutService)
        {
            // The formatting registry is static and keyed by id. Removing the entry and adding a
            // new one makes this call's text layout service the one in effect, replacing whatever
            // an earlier chart registered.
            const string id = "Default";
            global::DataVisualization.plugins.Utils.unregisterStringFormatting(id);
            global::DataVisualization.plugins.Utils.registerStringFormatting(id, new StringFormattingPlugin(textLayoutService));

            // The engine draws straight onto the canvas inside bounds and measures text through
            // the metrics provider.
            var renderEngine = new CanvasRenderEngine(canvas, metricsProvider, bounds);
            var dvOption = CreateDvOption(chart, bounds);

            // The debug hook receives the option JSON and the chart name only when a layout area
            // is supplied.
            if (area != null)
            {
                DebugDvChart?.Invoke(dvOption.ToJson(), chart.Name);
            }

            // The caller's smoothing mode is saved here and restored in finally, so it comes back
            // even when layout or rendering throws.
            var smooth = canvas.SmoothingMode;
            try
            {
                canvas.SmoothingMode = SmoothingModeEx.HighQuality;

                // The viewport is given in pixels. Bounds of 4500 x 3000 twips give a 300 x 200
                // engine size.
                var dv = new FlexDV(
                    renderEngine,
                    dvOption, new SizeF(bounds.Width / TwipsPerPx, bounds.Height / TwipsPerPx));

                // Layout must run before Render. The model read afterwards holds the point shapes
                // that the interactivity code turns into regions.
                dv.Layout();
                dv.Render();

                // The as-cast yields null for any other kind of area. FillInteractivityMap then
                // only clears the chart's actions and adds no regions.
                FillInteractivityMap(chart, dv.DvModel, area as InteractiveLayoutArea, bounds);

                return new ChartModel(dv.DvModel);
            }
            finally
            {
                canvas.SmoothingMode = smooth;
            }
        }

        /// <summary>
        /// Builds the full engine option: one plot area holding every axis and legend, one plot
        /// option per chart plot, and the chart's data rows. Unset nullable bar sizes become NaN.
        /// Header and footer heights are multiplied by the chart's pixel height, so 0.1 on a
        /// 3000-twip-high chart gives 0.1 * 3000 / 15 = 20.
        /// </summary>
        private static DVOption CreateDvOption(IChart chart, RectangleF bounds)
        {
            var result = new _ConfigOption()
            {
                bar = new _BarOption()
                {
                    bottomWidth =
                        chart.Bar.BottomWidth.HasValue ? chart.Bar.BottomWidth.GetValueOrDefault() : double.NaN,
                    neckHeight = chart.Bar.NeckHeight.HasValue ? chart.Bar.NeckHeight.GetValueOrDefault() : double.NaN,
                    topWidth = chart.Bar.TopWidth.HasValue ? chart.Bar.TopWidth.GetValueOrDefault() : double.NaN,
                    width = chart.Bar.Width.HasValue ? chart.Bar.Width.GetValueOrDefault() : double.NaN,
                    overlap = chart.Bar.Overlap
                },
                header = new _HeaderOption()
                {
                    hAlign = ParseEnum<HAlign>(chart.Header.HAlign.ToString()),
                    vAlign = ParseEnum<VAlign>(chart.Header.VAlign.ToString()),
                    textStyle = GetTextStyle(chart.Header.TextStyle),
                    height = chart.Header.Height.HasValue ? chart.Header.Height.Value * bounds.Height / TwipsPerPx : double.NaN,
                    title = chart.Header.Title,
                    style = GetStyle(chart.Header.Style),
                    padding = GetPaddings(chart.Header.Style)
                },
                footer = new _FooterOption()
                {
                    hAlign = ParseEnum<HAlign>(chart.Footer.HAlign.ToString()),
                    vAlign = ParseEnum<VAlign>(chart.Footer.VAlign.ToString()),
                    textStyle = GetTextStyle(chart.Footer.TextStyle),
                    height = chart.Footer.Height.HasValue ? chart.Footer.Height.Value * bounds.Height / TwipsPerPx : double.NaN,
                    title = chart.Footer.Title,
                    style = GetStyle(chart.Footer.Style),
                    padding = GetPaddings(chart.Footer.Style)
                },
                palette = GetPallete(chart),
                plotAreas = new List<_PlotAreaOption>
                {
                    new _PlotAreaOption
                    {
                        // Axes are sorted by the numeric value of their Type. Tick sizes and
                        // paddings are converted from twips to pixels. Max, Min, Origin and the
                        // units go through ConvertToDouble, so empty or unparsable values become
                        // NaN. A null title becomes an empty string.
                        axes = new List<_AxisOption>(chart.PlotArea.Axes.OrderBy(axis => (int) axis.Type).Select(axis => new _AxisOption
                        {
                            axisLine = axis.AxisLine,
                            format = axis.Format,
                            labelAngle = (double) axis.LabelAngle,
                            reversed = axis.Reversed,
                            logBase = axis.LogBase,
                            labelStyle = GetLabelStyle(axis.LabelStyle),
                            labels = axis.Labels,
                            lineStyle = GetLineStyle(axis.LineStyle),
                            majorGrid = axis.MajorGrid,
                            majorGridStyle = GetLineStyle(axis.MajorGridStyle),
                            majorTickSize = (double) (axis.MajorTickSize.ToTwips() / TwipsPerPx),
                            majorTickStyle = GetLineStyle(axis.MajorTickStyle),
                            majorTicks = ParseEnum<TickMark>(axis.MajorTicks.ToString()),
                            majorUnit = ConvertToDouble(axis.MajorUnit),
                            max = new MultiType(ConvertToDouble(axis.Max)),
                            min = new MultiType(ConvertToDouble(axis.Min)),
                            minorGrid = axis.MinorGrid,
                            minorGridStyle = GetLineStyle(axis.MinorGridStyle),
                            minorTickSize = (double) (axis.MinorTickSize.ToTwips() / TwipsPerPx),
                            minorTickStyle = GetLineStyle(axis.MinorTickStyle),
                            minorTicks = ParseEnum<TickMark>(axis.MinorTicks.ToString()),
                            minorUnit = ConvertToDouble(axis.MinorUnit),
                            origin = ConvertToDouble(axis.Origin),
                            overlappingLabels = ParseEnum<AxisOverlappingLabels>(axis.OverlappingLabels.ToString()),
                            plots = new List<string>(axis.Plots),
                            position = ParseEnum<AxisPosition>(axis.Position.ToString()),
                            scale = new _ValueScaleOption()
                            {
                                type = ParseEnum<ValueScaleType>(axis.Scale.ToString())
                            },
                            textStyle = GetTextStyle(axis.TextStyle),
                            title = axis.Title ?? "",
                            titleStyle = GetLabelStyle(axis.TitleStyle),
                            type = ParseEnum<AxisType>(axis.Type.ToString())
                        })),
                        legends = new List<_LegendOption>(chart.PlotArea.Legends.Select(legend => new _LegendOption()
                        {
                            hidden = legend.Hidden,
                            orientation = ParseEnum<Orientation>(legend.Orientation.ToString()),
                            position = ParseEnum<Position>(legend.Position.ToString()),
                            textStyle = GetTextStyle(legend.TextStyle),
                            titleStyle = GetTextStyle(legend.TitleStyle),
                            style = GetStyle(legend.Style),
                            padding = GetPaddings(legend.Style),
                            title = legend.Title,
                            type = ParseEnum<LegendType>(legend.Type.ToString()),
                        })),
                        legend = new _GlobalLegendOption()
                        {
                            hidden = chart.Legend.Hidden,
                            orientation = ParseEnum<Orientation>(chart.Legend.Orientation.ToString()),
                            wrapping = chart.Legend.Wrapping,
                            position = ParseEnum<Position>(chart.Legend.Position.ToString()),
                            textStyle = GetTextStyle(chart.Legend.TextStyle),
                            titleStyle = GetTextStyle(chart.Legend.TitleStyle),
                            style = GetStyle(chart.Legend.Style),
                            padding = GetPaddings(chart.Legend.Style),
                        },
                        style = GetBackgroundStyle(chart.PlotArea.Style),
                        borderStyle = GetLineStyle(chart.PlotArea.Style),
                        padding = GetPaddings(chart.PlotArea.Style),
                    }
                }
            };

            // Each plot name is trimmed before it is stored. These trimmed names are what the axis
            // filter below compares against.
            var plots = new List<_PlotOption>();
            foreach (var plot in chart.Plots)
            {
                // Null values are excluded from a value encoding only for Area and Line plots
                // whose ShowNulls setting parses to None. Color, shape and size use ?. so that a
                // missing encoding gives an empty field and aggregate. Missing details give an
                // empty list.
                plots.Add(new _PlotOption()
                {
                    type = plot.Type.ToString(),
                    name = plot.Name.Trim(), //fix spaces in the end of serie name
                    encodings = new _PlotEncodingsOption()
                    {
                        values = new List<_ValueAggregateEncodingOption>(plot.Encodings.Values.Select(value =>
                            new _ValueAggregateEncodingOption()
                            {
                                field = GetFieldEncoding(value.Field),
                                aggregate = GetAggregateValue(value.Aggregate),
                                excludeNulls = (plot.Type == ChartType.Area || plot.Type == ChartType.Line) && ParseEnum<ShowNulls>(plot.Config.ShowNulls.ToString()) == ShowNulls.None
                            })),
                        category = GetCategoryEncoding(plot.Encodings.Category),
                        color = new _ColorEncodingOption()
                        {
                            field = GetSimpleFieldEncoding(plot.Encodings.Color?.Field),
                            aggregate = GetAggregateValue(plot.Encodings.Color?.Aggregate)
                        },
                        shape = new _ShapeEncodingOption()
                        {
                            field = GetSimpleFieldEncoding(plot.Encodings.Shape?.Field),
                            aggregate = GetAggregateValue(plot.Encodings.Shape?.Aggregate)
                        },
                        size = new _SizeEncodingOption()
                        {
                            field = GetSimpleFieldEncoding(plot.Encodings.Size?.Field),
                            aggregate = GetAggregateValue(plot.Encodings.Size?.Aggregate)
                        },
                        text = TemplateFields(plot.Config.Text.Template, plot.Encodings),
                        tooltip = TemplateFields(plot.Config.Tooltip.Template, plot.Encodings),
                        details =
                            plot.Encodings.Details != null
                                ? new List<_DetailEncodingOption>(plot.Encodings.Details.Select(detail =>
                                    new _DetailEncodingOption()
                                    {
                                        excludeNulls = detail.ExcludeNulls,
                                        field = GetSimpleFieldEncoding(detail.Field),
                                        group = GetGroupValue(detail.Group),
                                        sort = GetSorting(detail)
                                    }))
                                : new List<_DetailEncodingOption>()
                    },
                    config = new _PlotConfigOption()
                    {
                        barLines = plot.Config.BarLines,
                        clippingMode = ParseEnum<ClippingMode>(plot.Config.ClippingMode.ToString()),
                        offset = plot.Config.Offset,
                        innerRadius = plot.Config.InnerRadius,
                        lineAspect = ParseEnum<LineAspect>(plot.Config.LineAspect.ToString()),
                        radial = plot.Config.Radial,
                        showNulls = ParseEnum<ShowNulls>(plot.Config.ShowNulls.ToString()),
                        startAngle = (double) plot.Config.StartAngle,
                        style =
                            GetDataPointStyle(plot.Config.Style, plot.Config.SymbolStyle, plot.Config.SymbolShape,
                                plot.Config.Opacity, plot.Config.SymbolOpacity),
                        swapAxes = plot.Config.SwapAxes,
                        sweep = (double) plot.Config.Sweep,
                        symbols = plot.Config.Symbols,
                        text = new _PlotConfigTextOption()
                        {
                            connectingLine = GetLineStyle(plot.Config.Text.ConnectingLine),
                            linePosition = ParseEnum<LinePosition>(plot.Config.Text.LinePosition.ToString()),
                            overlappingLabels =
                                ParseEnum<OverlappingLabels>(plot.Config.Text.OverlappingLabels.ToString()),
                            position = ParseEnum<TextPosition>(plot.Config.Text.TextPosition.ToString()),
                            offset = plot.Config.Text.Offset,
                            style = GetStyle(plot.Config.Text.Style),
                            textStyle = GetTextStyle(plot.Config.Text.Style),
                            template = plot.Config.Text.Template,
                        },
                        tooltip = new _PlotConfigTooltipOption()
                        {
                            template = plot.Config.Tooltip.Template
                        }
                    }
                });
            }

            // Each axis keeps only the plot names that also appear among the built plots. The
            // match is exact and case-sensitive, and plotNames is a lazy query that is evaluated
            // again for each check.
            IEnumerable<string> plotNames = plots.Select(y => y.name);
            foreach (var axisOption in result.plotAreas.SelectMany(x => x.axes))
            {
                axisOption.plots = axisOption.plots.Where(nm => plotNames.Any(x => x == nm)).ToList();
            }

            // The chart's data rows are copied into a new list, which is the only data the engine
            // receives.
            var data = new _DataOption()
            {
                values = new List<object>(chart.ChartData)
            };
            return new DVOption()
            {
                config = result,
                plots = plots,
                data = data
            };
        }

        /// <summary>
        /// Collects the fields that a text or tooltip template needs. An empty template yields an
        /// empty list. Otherwise every value field comes first, with its aggregate: a range
        /// contributes both bounds. Then each template token that is not in PredefinedNames
        /// (ignoring case) is added. The list is not deduplicated, so a value field that is also
        /// named in the template appears twice.
        /// </summary>
        private static List<_AggregateEncodingOption> TemplateFields(string template, PlotEncodings encodings)
        {
            if (string.IsNullOrEmpty(template))
            {
                return new List<_AggregateEncodingOption>();
            }

            var fields = new List<_AggregateEncodingOption>();
            if (encodings.Values != null)
            {
                foreach (var v in encodings.Values)
                {
                    // A simple field yields its comma-joined text, a range yields lower and upper,
                    // and any other shape yields a single empty name.
                    var fieldTokens = ToStrings(GetFieldEncoding(v.Field));
                    foreach (var token in fieldTokens)
                    {
                        fields.Add(new _AggregateEncodingOption
                        {
                            field = token,
                            aggregate = GetAggregateValue(v.Aggregate)
                        });
                    }
                }
            }
            
            var encodingFields = GetAggregateEncoding(encodings);
            // A token that matches an aggregate encoding field, ignoring case, takes that field's
            // spelling and aggregate. A token with no match keeps its own text and gets a null
            // aggregate.
            foreach (var name in template.ObtainTokens().Where(x => !PredefinedNames.Contains(x, StringComparer.InvariantCultureIgnoreCase)))
            {
                var first = encodingFields.FirstOrDefault(y => string.Compare(name, y.field, StringComparison.InvariantCultureIgnoreCase) == 0);
                fields.Add(new _AggregateEncodingOption
                {
                    field =  first?.field ?? name,
                    aggregate = first?.aggregate
                });
            }
            
            return fields;
        }		

        /// <summary>
        /// Maps a field to the engine's encoding form. A simple field joins its display expressions
        /// with commas, so items A and B become "A,B". A complex field that has both "lower" and
        /// "upper" keys becomes a FieldRange. Any other complex field becomes a key-to-expression
        /// object. A null field, or one whose object does not match its type, yields
        /// MultiType(null).
        /// </summary>
        private static MultiType GetFieldEncoding(EncodingField field)
        {
            switch (field?.Type)
            {
                case EncodingField.FieldType.Simple:
                    return new MultiType(string.Join(",",((SimpleField)field).Items.Select(i => GetDisplayExpression(i.Value))));
                case EncodingField.FieldType.Complex:
                    if (!(field is ComplexField complexField))
                    {
                        break;
                    }
                    if (complexField.Items.TryGetValue("lower", out var l) &&
                        complexField.Items.TryGetValue("upper", out var u))
                    {
                        return new MultiType(new FieldRange()
                        {
                            lower = GetDisplayExpression(l.Value),
                            upper = GetDisplayExpression(u.Value)
                        });
                    }
                    // ExpandoObject is used through its dictionary interface so that arbitrary
                    // item keys can be added as members.
                    System.Collections.Generic.IDictionary<string, object> result = new ExpandoObject();
                    foreach (var e in complexField.Items.ToDictionary(e => e.Key, e => GetDisplayExpression(e.Value.Value)))
                    {
                        result.Add(e.Key, e.Value);
                    }
                    return new MultiType(result);
            }
            return new MultiType(null);
        }

        /// <summary>
        /// Flattens an encoding for template matching. A null value and any non-string, non-range
        /// value both give one empty string, so an ExpandoObject field contributes "".
        /// </summary>
        private static string[] ToStrings(MultiType mt)
        {
            switch (mt._Value)
            {
                case null:
                    return new[] { string.Empty };
                case string text:
                    return new[] { text };
                case FieldRange range:
                    return new[] { range.lower, range.upper };
                default:
                    return new[] { string.Empty };
            }
        }

        /// <summary>
        /// A null category gives an empty option. Field items are joined with "&gt;", so items Year
        /// and Quarter give "Year&gt;Quarter".
        /// </summary>
        private static _CategoryEncodingOption GetCategoryEncoding(ValueAggregateEncoding.CategoryEncoding encoding)
        {
            if (encoding == null) return new _CategoryEncodingOption();
            var o = new _CategoryEncodingOption
            {
                field = string.Join(">", encoding.Field.Items.Select(i => GetDisplayExpression(i.Value)))
            };
            // Without a sorting field, sort is set only when an order is chosen. With a sorting
            // field, sort becomes an object that holds the field and, if chosen, the order.
            if (encoding.SortingField.IsNullOrEmpty())
            {
                if (encoding.Sort != SortType.None)
                {
                    o.sort = new MultiType(ParseEnum<OrderType>(encoding.Sort.ToString()));
                }
            }
            else
            {
                var sort = new _SortEncodingOption
                {
                    field = GetDisplayExpression(encoding.SortingField),
                    order = null
                };
                if (encoding.Sort != SortType.None)
                {
                    sort.order = ParseEnum<OrderType>(encoding.Sort.ToString());
                }
                o.sort = new MultiType(sort);
            }

            return o;
        }

        /// <summary>
        /// Works like the category sort but also carries the sorting aggregate. One case differs:
        /// with no sorting field and no order, it returns an empty sort object instead of leaving
        /// sort unset.
        /// </summary>
        private static MultiType GetSorting(ValueAggregateEncoding.DetailEncoding encoding)
        {
            if (!encoding.SortingField.IsNullOrEmpty())
            {
                var sort = new _SortEncodingOption
                {
                    field = GetDisplayExpression(encoding.SortingField),
                    order = null
                };
                if (encoding.Sort != SortType.None)
                {
                    sort.order = ParseEnum<OrderType>(encoding.Sort.ToString());
                }
                if (encoding.SortingAggregate != AggregateType.None)
                {
                    sort.aggregate = ParseEnum<Aggregate>(encoding.SortingAggregate.ToString());
                }
                return new MultiType(sort);
            }

            if (encoding.Sort == SortType.None)
            {
                return new MultiType(new _SortEncodingOption());
            }

            return new MultiType(ParseEnum<OrderType>(encoding.Sort.ToString()));
        }

        /// <summary>
        /// A missing value or a name that does not parse falls back to Record. The match ignores
        /// case.
        /// </summary>
        private static Group? GetGroupValue(ValueAggregateEncoding.DetailEncoding.GroupType? group)
        {
            var value = Group.Record;
            if (!group.HasValue) return value;
            // ToString on the nullable gives the enum member's name, which is then matched by name
            // against Group.
            if (!Enum.TryParse<Group>(group.ToString(), true, out Group x)) return value;
            return x;
        }

        /// <summary>
        /// Null and the empty string give NaN, and so does any value that Convert rejects, because
        /// the exception is swallowed. Strings are read with invariant culture, so "1.5" gives 1.5
        /// whatever the report culture.
        /// </summary>
        private static double ConvertToDouble(object value)
        {
            double result = double.NaN;
            if (value != null && (value as string) != string.Empty)
            {
                try
                {
                    result = Convert.ToDouble(value, CultureInfo.InvariantCulture);
                }
                catch
                {
                }
            }

            return result;
        }

        /// <summary>
        /// Matches the name ignoring case. Any failure, such as a null or unknown name, returns
        /// default(T), which is the enum's zero value. Callers therefore get that value silently
        /// for options that do not map.
        /// </summary>
        private static T ParseEnum<T>(string value)
        {
            try
            {
                return (T) Enum.Parse(typeof(T), value, true);
            }
            catch
            {
            }

            return default(T);
        }

        /// <summary>
        /// Gives 0 when the border style is "none" in any case. Otherwise the border width is
        /// converted to pixels, so a 1pt border (20 twips) gives 20 / 15, about 1.33 px.
        /// </summary>
        private static float GetStrokeWidth(IStyle style)
        {
            return (style.DefaultBorderStyle.ToLower() != "none") ? ((float)style.DefaultBorderWidth.ToTwips() / TwipsPerPx) : 0.0f;
        }

        /// <summary>
        /// Uses Enum.Parse directly, so a border style name that is not a BorderDrawingStyle member
        /// throws instead of falling back. The patterns are "1, 1" for dotted, "4, 4" for dashed,
        /// "4, 4, 1, 4" for dash-dot and "4, 4, 1, 4, 1, 4" for dash-dot-dot. Solid, double and
        /// every other member give "1".
        /// </summary>
        private static string GetDashArray(IStyle style)
        {
            BorderDrawingStyle borderDrawingStyle = (BorderDrawingStyle)Enum.Parse(typeof(BorderDrawingStyle), style.DefaultBorderStyle, true);
            switch (borderDrawingStyle)
            {
                case BorderDrawingStyle.Solid:
                case BorderDrawingStyle.Double:
                default:
                    return "1";
                case BorderDrawingStyle.Dotted:
                    return "1, 1";
                case BorderDrawingStyle.Dashed:
                    return string.Format("{0}, {1}", 4, 4);
                case BorderDrawingStyle.DashDot:
                    return string.Format("{0}, {1}, 1, {2}", 4, 4, 4);
                case BorderDrawingStyle.DashDotDot:
                    return string.Format("{0}, {1}, 1, {2}, 1, {3}", 4, 4, 4, 4);
            }
        }

        /// <summary>
        /// Null or empty gives an empty string instead of a color. Alpha is scaled to 0 to 1 and
        /// formatted with invariant culture, so an alpha of 128 becomes 128/255, about 0.502,
        /// written with a dot.
        /// </summary>
        private static string ToRgba(this string colorString)
        {
            if (string.IsNullOrEmpty(colorString))
            {
                return string.Empty;
            }

            Color color = HtmlColorParser.FromHtml(colorString);
            return string.Format(CultureInfo.InvariantCulture, "rgba({0},{1},{2},{3})", color.R, color.G, color.B, color.A / 255f);
        }

        /// <summary>
        /// Font style is parsed ignoring case, but font weight is parsed case-sensitively. Either
        /// parse that fails leaves the enum's zero value. Weight is passed as its integer value,
        /// and size is given in points.
        /// </summary>
        private static _TextStyleOption GetTextStyle(IStyle style)
        {
            FontStyle fontStyle;
            Enum.TryParse<FontStyle>(style.FontStyle, true, out fontStyle);
            FontWeight fontWeight;
            Enum.TryParse<FontWeight>(style.FontWeight, out fontWeight);
            return new _TextStyleOption()
            {
                color = ChartRenderer.ToRgba(style.Color),
                fontFamily = style.FontFamily,
                fontSize = (double)style.FontSize.ToPoints(),
                fontStyle = fontStyle,
                fontWeight = new MultiType((int)fontWeight),
                textDecoration = GetTextDecorationOption(style)
            };
        }

        /// <summary>
        /// Copies the text style's font and color fields, then adds the style's paddings in pixels.
        /// </summary>
        private static _LabelStyleOption GetLabelStyle(IStyle style)
        {
            _TextStyleOption textStyle = GetTextStyle(style);
            return new _LabelStyleOption()
            {
                color = textStyle.color,
                fontFamily = textStyle.fontFamily,
                fontSize = textStyle.fontSize,
                fontStyle = textStyle.fontStyle,
                fontWeight = textStyle.fontWeight,
                padding = GetPaddings(style),
                textDecoration = GetTextDecorationOption(style)
            };
        }

        /// <summary>
        /// Each flag is a substring test on the lowercased value, so a value naming several
        /// decorations sets several flags. The line-through name is matched without a hyphen.
        /// </summary>
        private static _TextDecorationOption GetTextDecorationOption(IStyle style)
        {
            return new _TextDecorationOption()
            {
                lineThrough = style.TextDecoration.ToLowerInvariant().Contains("linethrough"),
                underline = style.TextDecoration.ToLowerInvariant().Contains("underline"),
                overline = style.TextDecoration.ToLowerInvariant().Contains("overline")
            };
        }

        /// <summary>
        /// Border color, width and dash pattern of a style, as used for axis lines, grids, ticks
        /// and the plot area border.
        /// </summary>
        private static _LineStyleOption GetLineStyle(IStyle style)
        {
            return new _LineStyleOption()
            {
                stroke = style.DefaultBorderColor.ToRgba(),
                strokeWidth = (double)ChartRenderer.GetStrokeWidth(style),
                strokeDasharray = ChartRenderer.GetDashArray(style)
            };
        }

        /// <summary>
        /// Series and symbol styles are built separately. The series stroke goes through GetStroke
        /// and is null when no border color is set. The symbol stroke goes through ToRgba and is an
        /// empty string in that case.
        /// </summary>
        private static _DataPointStyleOption GetDataPointStyle(IStyle style, IStyle symbolStyle, SymbolShape symbolShape, double opacity, double simbolOpasity)
        {
            return new _DataPointStyleOption()
            {
                symbolOpacity = simbolOpasity,
                opacity = opacity,
                fill = style.BackgroundColor.ToRgba(),
                stroke = GetStroke(style),
                strokeWidth = (double)ChartRenderer.GetStrokeWidth(style),
                strokeDasharray = ChartRenderer.GetDashArray(style),
                symbolShape = GetSymbolShape(symbolShape),
                symbolFill = symbolStyle.BackgroundColor.ToRgba(),
                symbolStroke = symbolStyle.DefaultBorderColor.ToRgba(),
                symbolStrokeWidth = (double)ChartRenderer.GetStrokeWidth(symbolStyle),
                symbolStrokeDasharray = ChartRenderer.GetDashArray(symbolStyle)
            };
        }

        private static string GetStroke(IStyle style)
        {
            if (!string.IsNullOrEmpty(style.DefaultBorderColor))
            {
                return style.DefaultBorderColor.ToRgba();
            }
            return null;
        }

        /// <summary>
        /// Used for the plot area background, which sets only a fill.
        /// </summary>
        private static _StyleOption GetBackgroundStyle(IStyle style)
        {
            return new _StyleOption()
            {
                fill = new MultiType(style.BackgroundColor.ToRgba()),
            };
        }

        /// <summary>
        /// The background color goes into both backgroundColor and fill. The border appears both as
        /// flat stroke fields and as a nested line style.
        /// </summary>
        private static _StyleOption GetStyle(IStyle style)
        {
            return new _StyleOption()
            {
                backgroundColor = new MultiType(style.BackgroundColor.ToRgba()),
                fill = new MultiType(style.BackgroundColor.ToRgba()),
                stroke = style.DefaultBorderColor.ToRgba(),
                strokeDasharray = GetDashArray(style),
                strokeWidth = (double)GetStrokeWidth(style),
                borderStyle = GetLineStyle(style)
            };
        }

        /// <summary>
        /// Each padding is converted from twips to pixels, so 75 twips become 5.
        /// </summary>
        private static _PaddingOption GetPaddings(IStyle style)
        {
            return new _PaddingOption()
            {
                left = (double)(style.PaddingLeft.ToTwips() / TwipsPerPx),
                right = (double)(style.PaddingRight.ToTwips() / TwipsPerPx),
                top = (double)(style.PaddingTop.ToTwips() / TwipsPerPx),
                bottom = (double)(style.PaddingBottom.ToTwips() / TwipsPerPx)
            };
        }

        /// <summary>
        /// A custom palette that is null or holds only empty entries falls back to Office.
        /// Otherwise each entry is converted to rgba in order, and empty entries stay as empty
        /// strings. Any other palette is matched by name, and an unknown name gives the zero
        /// Palette value.
        /// </summary>
        private static MultiType GetPallete(IChart chart)
        {
            switch (chart.Palette)
            {
                case ChartPalette.Custom:
                    if (chart.CustomPalette == null || !chart.CustomPalette.Any(s => !string.IsNullOrEmpty(s)))
                    {
                        return new MultiType(Palette.Office);
                    }
                    return new MultiType(chart.CustomPalette.Select(p => p.ToRgba()).ToList());
                default:
                    return new MultiType(ParseEnum<Palette>(chart.Palette.ToString()));
            }
        }

        /// <summary>
        /// The zero value of the enum maps to an empty string; every other shape passes its member
        /// name.
        /// </summary>
        private static string GetSymbolShape(SymbolShape symbolShape)
        {
            if (symbolShape != default(SymbolShape))
                return symbolShape.ToString();
            else
                return "";
        }
        #endregion

        #region Interactivity

        /// <summary>
        /// Gets the interactive areas (data point links and tooltips) that rendering the chart put on its layout area.
        /// </summary>
        public static List<InteractiveArea> GetInteractiveAreas(IChart chart, ILayoutArea area)
        {
            // ToList returns a copy, so adding to or removing from the result does not change the
            // area's own list.
            return area?.InteractivityAreas?.ToList() ?? new List<InteractiveArea>();
        }

        /// <summary>
        /// Writes the chart for a client-side chart as JSON: its options, as the chart renders them at its own size,
        /// and the link of each interactive area by the area's id.
        /// </summary>
        public static void WriteData(IChart chart, System.IO.Stream stream, IDictionary<string, string> actionMap)
        {
            // Bounds start at the origin and use the chart's own size in twips, so the option
            // matches a render at full size.
            var bounds = new RectangleF(0, 0, chart.Width.ToTwips(), chart.Height.ToTwips());
            // JavaScriptStringEncode with quoting on wraps each key and value in double quotes, so
            // key k and value v become "k":"v".
            var actions = string.Join(",", actionMap.Select(pair => System.Web.HttpUtility.JavaScriptStringEncode(pair.Key, true) + ":" + System.Web.HttpUtility.JavaScriptStringEncode(pair.Value, true)));
            // The writer is flushed but not disposed, so the caller's stream stays open.
            var writer = new System.IO.StreamWriter(stream, new System.Text.UTF8Encoding(false));
            writer.Write("{\"options\":" + CreateDvOption(chart, bounds).ToJson() + ",\"actions\":{" + actions + "}}");
            writer.Flush();
        }

        /// <summary>
        /// Clears the chart's Actions first, even when nothing will be added. It returns when there
        /// is no interactive list, the chart is not a ChartRenderComponent, or it has no plots. For
        /// each engine point whose plot has an action or a tooltip template, it adds one region,
        /// action and tooltip.
        /// </summary>
        private static void FillInteractivityMap(IChart iChart, IDvModel dvModel, InteractiveLayoutArea area, RectangleF bounds)
        {
            IList<InteractiveArea> list = area?.InteractivityAreas;

            iChart.Actions?.Clear();

            if (list == null || !(iChart is ChartRenderComponent c) || c.Plots.Count == 0)
                return;

            for (int plotAreaIndex = 0; plotAreaIndex < dvModel.plotAreas.Count; plotAreaIndex++)
            {
                // Plots are visited from last to first, and so are their points, so later plots'
                // areas are appended ahead of earlier ones.
                for (int plotIndex = dvModel.plotAreas[plotAreaIndex].plots.Count - 1; plotIndex >= 0; plotIndex--)
                {
                    // Engine plots are matched to report plots by exact name. An engine plot with
                    // no match gets no interactivity.
                    var plot = c.Plots.FirstOrDefault(x => x.Name == dvModel.plotAreas[plotAreaIndex].plots[plotIndex].name);
                    if (plot == null)
                        continue;

                    var action = plot.Config.Action;
                    string template = plot.Config.Tooltip.Template;
                    if (action.IsEmpty() && string.IsNullOrEmpty(template))
                        continue;

                    int pointCount = dvModel.plotAreas[plotAreaIndex].plots[plotIndex].points.Count;
                    for (var pointIndex = pointCount - 1; pointIndex >= 0; pointIndex--)
                    {
                        var point = dvModel.plotAreas[plotAreaIndex].plots[plotIndex].points[pointIndex];
                        // The point's data scope comes from its first item. Points without an
                        // ExpressionValueDictionary item are skipped.
                        var scope = (point.items.FirstOrDefault() as ExpressionValueDictionary)?.DataScope;
                        if (scope == null)
                            continue;

                        // The id is the plot area, plot and point index, for example id_0_1_3. The
                        // same id keys the chart's Actions map.
                        string id = $"id_{plotAreaIndex}_{plotIndex}_{pointIndex}";
                        var region = RegionEx.CreateRegion(GetInteractiveRegion(point, bounds));
                        // When a donut plot has a single point, its region is rebuilt as the outer
                        // arc path with the inner arc path excluded. This replaces the region
                        // built from the single path.
                        if (pointCount == 1 && point.Shape is DonutShape)
                        {
                            region = new RegionEx();
                            region.Union(GetOuterCircleDonutPath(point, bounds));
                            region.Exclude(GetInnerCircleDonutPath(point, bounds));
                        }
                        var ira = c.RenderingContext.CreateAction(c, action, scope, null);
                        if (iChart.Actions != null)
                        {
                            iChart.Actions[id] = ira;
                        }

                        // The tooltip id uses the plot and point index with a trailing 0, for
                        // example "1-3-0". Its text comes from the point's rendered tooltip.
                        Tooltip tooltip = new Tooltip($"{plotIndex}-{pointIndex}-0",
                            string.Empty, point.getTooltipText());
                        InteractiveArea interactiveArea = new InteractiveArea(id, region, ira, tooltip);
                        list.Add(interactiveArea);
                    }
                }
            }
        }

        /// <summary>
        /// Engine pixels become twips offset by the bounds origin, and angles become degrees. A
        /// center of (100, 100) with radius 50 at origin 0 gives a box starting at 750 twips, 1500
        /// twips wide. A start angle of π/2 becomes 90°.
        /// </summary>
        private static PathEx GetOuterCircleDonutPath(IPointModel point, RectangleF area)
        {
            PathEx path = new PathEx();
            var shape = (DonutShape) point.Shape;
            path.AddArc(
                (float) (shape.CenterX - shape.Radius) * TwipsPerPx + area.Left,
                (float) (shape.CenterY - shape.Radius) * TwipsPerPx + area.Top,
                (float) shape.Radius * 2 * TwipsPerPx,
                (float) shape.Radius * 2 * TwipsPerPx,
                (float) (shape.StartAngle * 180 / Math.PI),
                (float) (shape.Sweep * 180 / Math.PI));
            path.CloseFigure();
            return path;
        }

        /// <summary>
        /// The inner arc runs from the end angle back to the start, which is a negative sweep, on a
        /// box sized by the inner radius.
        /// </summary>
        private static PathEx GetInnerCircleDonutPath(IPointModel point, RectangleF area)
        {
            PathEx path = new PathEx();
            var shape = (DonutShape) point.Shape;
            path.AddArc(
                (float) (shape.CenterX - shape.InnerRadius) * TwipsPerPx + area.Left,
                (float) (shape.CenterY - shape.InnerRadius) * TwipsPerPx + area.Top,
                (float) shape.InnerRadius * 2 * TwipsPerPx,
                (float) shape.InnerRadius * 2 * TwipsPerPx,
                (float) ((shape.StartAngle + shape.Sweep) * 180 / Math.PI),
                (float) (-shape.Sweep * 180 / Math.PI));
            path.CloseFigure();
            return path;
        }

        /// <summary>
        /// Builds a hit path for a point in report twips, by shape type. Rectangles, ellipses,
        /// polygons and polylines are scaled and offset directly. A shape of any other type adds
        /// nothing at this stage. Stock wick strips are appended last for every point.
        /// </summary>
        private static PathEx GetInteractiveRegion(IPointModel point, RectangleF area)
        {
            var path = new PathEx();
            switch (point.Shape)
            {
                case RectangleShape rectangleShape:
                    path.AddRectangle(new RectangleF(
                        (float) rectangleShape.Left * TwipsPerPx + area.Left,
                        (float) rectangleShape.Top * TwipsPerPx + area.Top,
                        (float) rectangleShape.Width * TwipsPerPx,
                        (float) rectangleShape.Height * TwipsPerPx));
                    break;
                case EllipseShape ellipseShape:
                    path.AddEllipse(
                        (float) (ellipseShape.CenterX - ellipseShape.RadiusX) * TwipsPerPx + area.Left,
                        (float) (ellipseShape.CenterY - ellipseShape.RadiusY) * TwipsPerPx + area.Top,
                        (float) ellipseShape.RadiusX * 2 * TwipsPerPx,
                        (float) ellipseShape.RadiusY * 2 * TwipsPerPx);
                    break;
                case PolygonShape polygonShape:
                    path.AddPolygon(polygonShape.Points.Select(p => new PointF(
                            p.X * TwipsPerPx + area.Left,
                            p.Y * TwipsPerPx + area.Top))
                        .ToArray());
                    break;
                case LineShape lineShape:
                    path.AddLines(lineShape.Points.Select(p => new System.Numerics.Vector2(
                            p.X * TwipsPerPx + area.Left,
                            p.Y * TwipsPerPx + area.Top))
                        .ToArray());
                    break;
                case DonutShape donutShape:
                    path.AddArc(
                        (float) (donutShape.CenterX - donutShape.Radius) * TwipsPerPx + area.Left,
                        (float) (donutShape.CenterY - donutShape.Radius) * TwipsPerPx + area.Top,
                        (float) donutShape.Radius * 2 * TwipsPerPx,
                        (float) donutShape.Radius * 2 * TwipsPerPx,
                        (float) (donutShape.StartAngle * 180 / Math.PI),
                        (float) (donutShape.Sweep * 180 / Math.PI));
                    // An inner radius under 1 px is treated as a pie slice. A partial sweep gets a
                    // line to the center to close the wedge, and a full circle gets none.
                    // Otherwise the inner arc is traced back so that the figure closes as a ring
                    // sector.
                    if (donutShape.InnerRadius < 1)
                    {
                        if (donutShape.Sweep < 2 * Math.PI)
                        {
                            path.AddLineTo(new System.Numerics.Vector2(
                                (float) donutShape.CenterX * TwipsPerPx + area.Left,
                                (float) donutShape.CenterY * TwipsPerPx + area.Top));
                        }
                    }
                    else
                    {
                        path.AddArc(
                            (float) (donutShape.CenterX - donutShape.InnerRadius) * TwipsPerPx + area.Left,
                            (float) (donutShape.CenterY - donutShape.InnerRadius) * TwipsPerPx + area.Top,
                            (float) donutShape.InnerRadius * 2 * TwipsPerPx,
                            (float) donutShape.InnerRadius * 2 * TwipsPerPx,
                            (float) ((donutShape.StartAngle + donutShape.Sweep) * 180 / Math.PI),
                            (float) (-donutShape.Sweep * 180 / Math.PI));
                    }
                    path.CloseFigure();
                    break;
            }

            // Points that are not stock points get an empty path here, so appending it leaves
            // their region unchanged.
            path.AddPath(GetLinesStockPath(point, area));
            return path;

        }

        /// <summary>
        /// Adds 3 px wide strips for a candlestick's upper and lower wicks, so they can be hit as
        /// well as the body. Their heights are derived from the body rectangle and the open, close,
        /// high and low values.
        /// </summary>
        private static PathEx GetLinesStockPath(IPointModel point, RectangleF area)
        {
            IStockPointModel stock = point as IStockPointModel;
            PathEx path = new PathEx();
            if (stock == null)
                return path;

            // The body is read as a RectangleShape. Its Top and Bottom are screen edges, while
            // bodyTop and bodyBottom below are data values.
            RectangleShape item = (RectangleShape)point.Shape;
            double open = stock.item.open;
            double close = stock.item.close;
            double high = stock.item.high;
            double low = stock.item.low;
            // The strip starts 1 px left of the body's midpoint, so a body from 10 to 20 px gives
            // centerX 14 and a strip from 14 to 17.
            float centerX = (float) (item.Left + (item.Right - item.Left) / 2) - 1F;
            double bodyTop = Math.Max(open, close);
            double bodyBottom = Math.Min(open, close);
            if (bodyTop < high && open != close)
            {
                // The upper wick's height scales the body's pixel height by (high - max(open,
                // close)) / |open - close|. For example, a 20 px body with open 10, close 20 and
                // high 25 gives a 10 px strip above the top. When open equals close no wick is added.
                float y = (float)(item.Top - Math.Abs(item.Top - item.Bottom) * (high - bodyTop) / Math.Abs(open - close));
                path.AddRectangle(new RectangleF(
                    centerX * TwipsPerPx + area.Left,
                    y * TwipsPerPx + area.Top,
                    3f * TwipsPerPx,
                    ((float)item.Top - y) * TwipsPerPx));
            }

            if (bodyBottom > low && open != close)
            {
                // The lower wick mirrors the upper one and uses (min(open, close) - low) against
                // the same body ratio. The strip runs down from the body's bottom edge.
                float y = (float)(item.Bottom + Math.Abs(item.Top - item.Bottom) * (bodyBottom - low) / Math.Abs(open - close));
                path.AddRectangle(new RectangleF(
                    centerX * TwipsPerPx + area.Left,
                    (float)item.Bottom * TwipsPerPx + area.Top,
                    3f * TwipsPerPx,
                    ((float)y - (float)item.Bottom) * TwipsPerPx));
            }

            return path;
        }
        #endregion Interactivity
    }
}
