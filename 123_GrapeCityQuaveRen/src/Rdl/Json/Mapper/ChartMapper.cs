/*
 * Translates a chart report item between the report object model and its JSON transfer model, in
 * both directions. The first region walks a Chart and builds the DV types member by member,
 * turning nested collections into arrays and writing nulls or explicit values where the model
 * holds enum defaults or inherited border values. The second region walks a DVChart back and fills
 * each member the JSON left null from ReportDefaults2, an empty string, a new Style or an empty
 * collection, so an omitted JSON member usually comes back as a default rather than null. Each
 * direction's Convert method ends by handing both objects to ReportConverter.ConvertDataRegion and
 * then ConvertReportItem. In the reverse direction the Chart must exist before its plot area is
 * built, because axes and legends are created through it.
 */
namespace GrapeCity.QuaveRen.Rdl.Json.Mapper
{
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Collections.Generic;
    using PageReportModel;
    using PageReportModel.DV;
    using Tools;
    using AutoInst = Core.Rdl.Serialization;
    using System;
    using static Design;
    using Chart = PageReportModel.DV.Chart;
    using Axis = PageReportModel.DV.Axis;
    using PlotArea = PageReportModel.DV.PlotArea;
    using ExpressionInfo = GrapeCity.Enterprise.Data.Expressions.ExpressionInfo;
    using ExpressionInfoCollection = GrapeCity.Enterprise.Data.Expressions.ExpressionInfoCollection;

    /// <summary>
    /// Holds no fields. Each method reads only its arguments and the shared helpers ReportDefaults2
    /// and ReportConverter, so the two regions can be called independently of each other.
    /// </summary>
    public static class ChartMapper
    {
#region Convert to JSON Model Methods
        /// <summary>
        /// Copies each axis one to one into a DVAxis. The input and each axis's Plots must be
        /// non-null, because Enumerable.Select and ToArray throw ArgumentNullException on a null
        /// source. DateMode is written as null when it holds its enum default, so that value never
        /// appears in the JSON. The reverse ConvertAxes turns a missing DateMode back into the
        /// default, which keeps a round trip stable.
        /// </summary>
        internal static DVAxis[] ConvertAxes(IEnumerable<Axis> axes)
        {
            // Only one member changes its name here: the model's Type becomes AxisType. Every
            // other member keeps its name and is copied unchanged.
            return axes.Select(axis => new DVAxis
            {
                AxisLine = axis.AxisLine,
                Format = axis.Format,
                LabelAngle = axis.LabelAngle,
                LabelRowCount = axis.LabelRowCount,
                Labels = axis.Labels,
                LabelStyle = axis.LabelStyle,
                LineStyle =axis.LineStyle,
                LogBase = axis.LogBase,
                MajorGrid = axis.MajorGrid,
                MajorGridStyle = axis.MajorGridStyle,
                MajorTicks = axis.MajorTicks,
                MajorTickSize = axis.MajorTickSize,
                MajorTickStyle = axis.MajorTickStyle,
                MajorUnit = axis.MajorUnit,
                Max = axis.Max,
                Min = axis.Min,
                MinorGrid = axis.MinorGrid,
                MinorGridStyle = axis.MinorGridStyle,
                MinorTicks = axis.MinorTicks,
                MinorTickSize = axis.MinorTickSize,
                MinorTickStyle = axis.MinorTickStyle,
                MinorUnit = axis.MinorUnit,
                Origin = axis.Origin,
                OverlappingLabels = axis.OverlappingLabels,
                Plots = axis.Plots.ToArray(),
                Position = axis.Position,
                Reversed = axis.Reversed,
                Scale = axis.Scale,
                Style = axis.Style,
                TextStyle = axis.TextStyle,
                Title = axis.Title,
                TitleStyle = axis.TitleStyle,
                AxisType = axis.Type,
                MaxHeight = axis.MaxHeight,
                MaxWidth = axis.MaxWidth,
                Width = axis.Width,
                Height = axis.Height,
                LabelField = axis.LabelField,
                DateMode = axis.DateMode == default ? null : (AxisDateMode?)axis.DateMode

            }).ToArray();
        }

        /// <summary>
        /// Copies each legend option into a DVLegend, and the model's Type becomes LegendType. A
        /// null RangeOptions stays null rather than becoming an empty array, and the reverse
        /// ConvertLegends keeps that null too. The JSON legend carries no name, so the reverse
        /// direction gives legends new names based on their position.
        /// </summary>
        internal static DVLegend[] ConvertLegends(IEnumerable<LegendOption> legends)
        {
            return legends.Select(legend => new DVLegend
            {
                Hidden = legend.Hidden,
                Orientation = legend.Orientation,
                Position = legend.Position,
                Style = legend.Style,
                TextStyle = legend.TextStyle,
                Title = legend.Title,
                TitleStyle = legend.TitleStyle,
                IconColor = legend.IconColor,
                LegendType = legend.Type,
                MaxWidth = legend.MaxWidth,
                MaxHeight = legend.MaxHeight,
                RangeOptions = legend.RangeOptions?.ToArray()
            }).ToArray();
        }

        /// <summary>
        /// Flattens the complex-field dictionary into an array of key, value and caption entries,
        /// in the dictionary's enumeration order. A null caption is written as an empty string, so
        /// the JSON subfield never carries a null caption.
        /// </summary>
        internal static DVSubfield[] ConvertSubfields(Dictionary<string, FieldItem> subfields)
        {
            return subfields.Select(x =>
                new DVSubfield
                {
                    Key = x.Key,
                    Value = x.Value.Value,
                    Caption = x.Value.Caption ?? string.Empty
                }).ToArray();
        }

        internal static DVEncodingField ConvertField(EncodingField field)
        {
            // A missing field becomes a missing JSON field. The reverse ConvertField answers null
            // with an empty SimpleField instead, so a null field does not survive a round trip.
            if (field == null)
            {
                return null;
            }
            // Any field not tagged Simple goes to the complex branch below and is cast to
            // ComplexField there. That cast throws InvalidCastException if the object is of
            // another class.
            if (field.Type == EncodingField.FieldType.Simple)
            {
                // Value and Captions are both built from the same Items in the same order, so
                // index i in both arrays describes one item. For example, items (A, null caption)
                // and (B, "Beta") give Value [A, B] and Captions ["", "Beta"].
                return new DVEncodingField
                {
                    FieldType = EncodingField.FieldType.Simple,
                    Value = ((SimpleField)field).Items.Select(x => x.Value).ToArray(),
                    Captions = ((SimpleField)field).Items.Select(x => x.Caption ?? string.Empty).ToArray()
                };
            }

            // For a complex field only Subfields is filled. Value and Captions stay unset.
            return new DVEncodingField
            {
                FieldType = EncodingField.FieldType.Complex,
                Subfields = ConvertSubfields(((ComplexField)field).Items),
            };
        }

        /// <summary>
        /// Picks the DV subtype from the runtime class of the encoding. The text test sits inside
        /// the aggregate branch and runs before the general aggregate result is built; otherwise a
        /// text encoding would be written as a plain DVAggregateEncoding and lose its Target.
        /// Detail and category encodings carry their sort settings. Any other class keeps only its
        /// field.
        /// </summary>
        internal static DVEncoding ConvertEncoding(ValueAggregateEncoding.Encoding encoding)
        {
            // A null encoding returns null, so an absent single encoding such as Color or Shape
            // stays absent in the JSON.
            if (encoding == null)
            {
                return null;
            }
            if (encoding is ValueAggregateEncoding.AggregateEncoding aggregateEncoding)
            {
                if (aggregateEncoding is ValueAggregateEncoding.TextAggregateEncoding textAggregateEncoding)
                {
                    // A text encoding carries Aggregate, Field and Target but no Action, unlike
                    // the plain aggregate result built below.
                    return new DVTextEncoding()
                    {
                        Aggregate = textAggregateEncoding.Aggregate,
                        Field = ConvertField(textAggregateEncoding.Field),
                        Target = textAggregateEncoding.Target
                    };
                }
                // The action passes through ReportConverter.ConvertAction, the same helper that
                // converts the plot-level action in ConvertPlots.
                return new DVAggregateEncoding()
                {
                    Aggregate = aggregateEncoding.Aggregate,
                    Field = ConvertField(encoding.Field),
                    Action = AutoInst.ReportConverter.ConvertAction(aggregateEncoding.Action)
                };
            }
            else if (encoding is ValueAggregateEncoding.DetailEncoding detailEncoding)
            {
                // Detail encodings keep ExcludeNulls, Group and the three sort members, copied
                // unchanged. The reverse direction fills any missing one from ReportDefaults2.
                return new DVDetailEncoding()
                {
                    ExcludeNulls = detailEncoding.ExcludeNulls,
                    Group = detailEncoding.Group,
                    Field = ConvertField(encoding.Field),
                    Sort = detailEncoding.Sort,
                    SortingField = detailEncoding.SortingField,
                    SortingAggregate = detailEncoding.SortingAggregate
                };
            }
            else if (encoding is ValueAggregateEncoding.CategoryEncoding categoryEncoding)
            {
                // Category encodings keep only the sort members and the field. They carry no
                // aggregate or action.
                return new DVCategoryEncoding()
                {
                    Sort = categoryEncoding.Sort,
                    SortingField = categoryEncoding.SortingField,
                    SortingAggregate = categoryEncoding.SortingAggregate,
                    Field = ConvertField(encoding.Field)
                };
            }
            else
            {
                // Fallback for the base Encoding class. Only the field is written.
                return new DVEncoding()
                {
                    Field = ConvertField(encoding.Field)
                };
            }
        }

        /// <summary>
        /// A value encoding is its own type rather than one of the Encoding subclasses. Only
        /// Aggregate and Field are copied, with no Action and no subtype dispatch.
        /// </summary>
        internal static DVValueAggregateEncoding ConvertValueAggregateEncoding(ValueAggregateEncoding encoding)
        {
            return new DVValueAggregateEncoding
            {
                Aggregate = encoding.Aggregate,
                Field = ConvertField(encoding.Field)
            };
        }

        internal static DVAggregateEncoding[] ConvertValueEncodings(IEnumerable<ValueAggregateEncoding.AggregateEncoding> values)
        {
            // A null input gives an empty array. Each element goes through ConvertEncoding and an
            // as cast, so an element whose result is not a DVAggregateEncoding becomes a null
            // entry instead of throwing. Count and order match the input.
            return (values ?? Enumerable.Empty<ValueAggregateEncoding.AggregateEncoding>()).Select(value => ConvertEncoding(value) as DVAggregateEncoding).ToArray();
        }

        internal static DVValueAggregateEncoding[] ConvertValueAggregateEncodings(IEnumerable<ValueAggregateEncoding> values)
        {
            // A null input gives an empty array. Each element is converted directly with no cast,
            // so the array has one non-null entry per input value, in order.
            return (values ?? Enumerable.Empty<ValueAggregateEncoding>()).Select(value => ConvertValueAggregateEncoding(value)).ToArray();
        }

        internal static DVDetailEncoding[] ConvertDetailEncodings(IEnumerable<ValueAggregateEncoding.DetailEncoding> details)
        {
            // Same null and cast handling as ConvertValueEncodings, here for detail encodings. A
            // result that is not a DVDetailEncoding becomes a null entry.
            return (details ?? Enumerable.Empty<ValueAggregateEncoding.DetailEncoding>()).Select(detail => ConvertEncoding(detail) as DVDetailEncoding).ToArray();
        }

        internal static DVTextEncoding[] ConvertTextEncodings(IEnumerable<ValueAggregateEncoding.TextAggregateEncoding> texts)
        {
            // Same null and cast handling for text encodings. A result that is not a
            // DVTextEncoding becomes a null entry.
            return (texts ?? Enumerable.Empty<ValueAggregateEncoding.TextAggregateEncoding>()).Select(text => ConvertEncoding(text) as DVTextEncoding).ToArray();
        }

        /// <summary>
        /// Turns a border into explicit line-style values. Each inherited member is replaced by a
        /// concrete value (empty color, None style, 1pt width), so the JSON holds a resolved value
        /// in all three. On the way back, ConvertPlotConfig compares against the same None and 1pt
        /// values. It writes style and width into the plot's border only when they differ from
        /// these.
        /// </summary>
        internal static DVLineStyle ConvertLineStyle(Border border)
        {
            return new DVLineStyle
            {
                Color = border.Color.IsInheritedValue() ? ExpressionInfo.EmptyString : border.Color,
                Style = border.Style.IsInheritedValue() ? ExpressionInfo.Parse("None") : border.Style,
                Width = border.Width.IsInheritedValue() ? ExpressionInfo.Parse("1pt") : border.Width
            };
        }

        /// <summary>
        /// Works like ConvertLineStyle, but an inherited member is replaced by Black, Solid or 1pt.
        /// ConvertPlotConfig uses the same three values as fallbacks when it reads BarLineStyle
        /// back.
        /// </summary>
        internal static DVLineStyle ConvertBarLineStyle(Border border)
        {
            return new DVLineStyle
            {
                Color = border.Color.IsInheritedValue() ? ExpressionInfo.Parse("Black") : border.Color,
                Style = border.Style.IsInheritedValue() ? ExpressionInfo.Parse("Solid") : border.Style,
                Width = border.Width.IsInheritedValue() ? ExpressionInfo.Parse("1pt") : border.Width
            };
        }

        internal static DVRuleProperty ConvertRuleProperty(RuleProperty ruleProperty)
        {
            // Copies target and value unchanged. The reverse ConvertRuleProperty fills null
            // members from ReportDefaults2.
            return new DVRuleProperty()
            {
                TargetProperty = ruleProperty.TargetProperty,
                Value = ruleProperty.Value,
            };
        }

        internal static DVRuleProperty[] ConvertRuleProperties(IEnumerable<RuleProperty> ruleProperties)
        {
            // A null list gives an empty array. The casts only choose between the list and
            // Enumerable.Empty, which is the same as the ?? form used by the other list
            // converters.
            return ((ruleProperties != null) ? ((IEnumerable<RuleProperty>)ruleProperties) : ((IEnumerable<RuleProperty>)Enumerable.Empty<RuleProperty>())).Select((RuleProperty ruleProperty) => ConvertRuleProperty(ruleProperty)).ToArray();
        }

        internal static DVRule ConvertRule(Rule rule)
        {
            // Copies the name and condition and converts the nested properties. The rule itself
            // must not be null.
            return new DVRule()
            {
                Name = rule.Name,
                Condition = rule.Condition,
                RuleProperties = ConvertRuleProperties(rule.RuleProperties)
            };
        }

        internal static DVRule[] ConvertRules(IEnumerable<Rule> rules)
        {
            // A null list gives an empty array. Otherwise there is one DVRule per rule, in order.
            return (rules ?? Enumerable.Empty<Rule>()).Select((Rule rule) => ConvertRule(rule)).ToArray();
        }

        internal static DVOverlay[] ConvertOverlays(IEnumerable<Overlay> overlays)
        {
            // A null list gives an empty array. Otherwise there is one DVOverlay per overlay, in
            // order.
            return (overlays ?? Enumerable.Empty<Overlay>()).Select(overlay => ConvertOverlay(overlay)).ToArray();
        }

        internal static DVOverlay ConvertOverlay(Overlay overlay)
        {
            // Copies each overlay member, and the model's Type becomes OverlayType. Value is
            // written as its ToString() text, with null staying null, so the JSON always holds
            // Value as a string. The reverse ConvertOverlay assigns that JSON value back directly.
            return new DVOverlay
            {
                Name = overlay.Name,
                OverlayType = overlay.Type,
                Display = overlay.Display,
                Style = overlay.Style,
                Field = overlay.Field,
                DetailLevel = overlay.DetailLevel,
                Value = overlay.Value?.ToString(),
                LegendLabel = overlay.LegendLabel,
                Axis = overlay.Axis,
                AggregateType = overlay.AggregateType,
                Start = overlay.Start,
                End = overlay.End,
                Order = overlay.Order,
                Period = overlay.Period,
                ForwardForecastPeriod = overlay.ForwardForecastPeriod,
                BackwardForecastPeriod = overlay.BackwardForecastPeriod,
                Intercept = overlay.Intercept
            };
        }

        internal static DVCustomLabel[] ConvertCustomLabels(IEnumerable<CustomLabel> customLabels)
        {
            // A null list gives an empty array, with the order kept.
            return (customLabels ?? Enumerable.Empty<CustomLabel>()).Select(customLabel => ConvertCustomLabel(customLabel)).ToArray();
        }

        internal static DVCustomLabel ConvertCustomLabel(CustomLabel customLabel)
        {
            // Copies text, style and both offsets unchanged. The reverse ConvertCustomLabel
            // supplies offsets of zero and 0.5in when they are missing.
            return new DVCustomLabel
            {
                Text = customLabel.Text,
                Style = customLabel.Style,
                OffsetX = customLabel.OffsetX,
                OffsetY = customLabel.OffsetY,
            };
        }

        internal static DVPointer[] ConvertPointers(IEnumerable<Pointer> pointers)
        {
            // A null list gives an empty array, with the order kept.
            return (pointers ?? Enumerable.Empty<Pointer>()).Select(pointer => ConvertPointer(pointer)).ToArray();
        }

        internal static DVPointer ConvertPointer(Pointer pointer)
        {
            // Copies the end value, style and both needle widths. The reverse ConvertPointer uses
            // Length.Empty for missing widths.
            return new DVPointer
            {
                End = pointer.End,
                Style = pointer.Style,
                NeedleWidth = pointer.NeedleWidth,
                NeedlePinWidth = pointer.NeedlePinWidth
            };
        }

        internal static DVPlot[] ConvertPlots(IEnumerable<Plot> plots)
        {
            // Builds one DVPlot per plot. Config and its Bar, Text, Tooltip, Style and
            // BarLineStyle are dereferenced without checks, so each must be non-null; the rule,
            // overlay, label and pointer lists may be null and become empty arrays. LineStyle is
            // derived from the same Style whose border is also copied whole in Style, so the
            // border reaches the JSON twice. ConvertPlotConfig later lays LineStyle over that
            // border. Single encodings use as casts, so a result of another DV type is written as
            // null.
            return plots.Select(plot => new DVPlot
            {
                Config = new DVPlotConfig
                {
                    Action = AutoInst.ReportConverter.ConvertAction(plot.Config.Action),
                    Bar = new DVBar
                    {
                        BottomWidth = plot.Config.Bar.BottomWidth,
                        NeckHeight = plot.Config.Bar.NeckHeight,
                        Overlap = plot.Config.Bar.Overlap,
                        TopWidth = plot.Config.Bar.TopWidth,
                        Width = plot.Config.Bar.Width
                    },
                    BarLines = plot.Config.BarLines,
                    BarLineStyle = ConvertBarLineStyle(plot.Config.BarLineStyle.Border),
                    ClippingMode = plot.Config.ClippingMode,
                    Offset = plot.Config.Offset,
                    InnerRadius = plot.Config.InnerRadius,
                    LineAspect = plot.Config.LineAspect,
                    AxisMode = plot.Config.AxisMode,
                    ShowNulls = plot.Config.ShowNulls,
                    StartAngle = plot.Config.StartAngle,
                    LineStyle = ConvertLineStyle(plot.Config.Style.Border),
                    Style = plot.Config.Style,
                    SwapAxes = plot.Config.SwapAxes,
                    Sweep = plot.Config.Sweep,
                    Symbols = plot.Config.Symbols,
                    SymbolShape = plot.Config.SymbolShape,
                    SymbolStyle = plot.Config.SymbolStyle,
                    Text = new DVTextConfig
                    {
                        ConnectingLine = plot.Config.Text.ConnectingLine,
                        LinePosition = plot.Config.Text.LinePosition,
                        Offset = plot.Config.Text.Offset,
                        OverlappingLabels = plot.Config.Text.OverlappingLabels,
                        Style = plot.Config.Text.Style,
                        Template = plot.Config.Text.Template,
                        TextPosition = plot.Config.Text.TextPosition
                    },
                    Tooltip = new DVTooltipConfig
                    {
                        Template = plot.Config.Tooltip.Template
                    },
                    Opacity = plot.Config.Opacity,
                    SymbolOpacity = plot.Config.SymbolOpacity,
                    SymbolSize = plot.Config.SymbolSize,
                    Rules = ConvertRules(plot.Config.Rules),
                    Overlays = ConvertOverlays(plot.Config.Overlays),
                    CustomLabels = ConvertCustomLabels(plot.Config.CustomLabels),
                    Pointers = ConvertPointers(plot.Config.Pointers),
                    UnpivotData = plot.Config.UnpivotData,
                },
                Encodings = new DVPlotEncodings
                {
                    Category = ConvertEncoding(plot.Encodings.Category) as DVCategoryEncoding,
                    Color = ConvertEncoding(plot.Encodings.Color) as DVAggregateEncoding,
                    Details = ConvertDetailEncodings(plot.Encodings.Details),
                    Shape = ConvertEncoding(plot.Encodings.Shape) as DVAggregateEncoding,
                    Size = ConvertEncoding(plot.Encodings.Size) as DVAggregateEncoding,
                    Values = ConvertValueAggregateEncodings(plot.Encodings.Values),
                    Texts = ConvertTextEncodings(plot.Encodings.Texts)
                },
                PlotName = plot.Name,
                PlotType = plot.Type,
                PlotChartType = plot.PlotChartType,
                PlotChartSubtype = plot.PlotChartSubtype
            }).ToArray();
        }

        internal static DVChart Convert(Chart chart)
        {
            // Bar, Footer, Header and the global legend are copied into new DV objects member by
            // member. Unlike plot-area legends, the global legend has Wrapping but no Title. Each
            // of these, the plot area and CustomPalette must be non-null, since they are read
            // without checks.
            var jsonChart = new DVChart
            {
                AccessibleDescription = chart.AccessibleDescription,
                Bar = new DVBar
                {
                    BottomWidth = chart.Bar.BottomWidth,
                    NeckHeight = chart.Bar.NeckHeight,
                    Overlap = chart.Bar.Overlap,
                    TopWidth = chart.Bar.TopWidth,
                    Width = chart.Bar.Width
                },
                Footer = new DVFooter
                {
                    Title = chart.Footer.Title,
                    Style = chart.Footer.Style,
                    TextStyle = chart.Footer.TextStyle,
                    Height = chart.Footer.Height,
                    HAlign = chart.Footer.HAlign,
                    VAlign = chart.Footer.VAlign
                },
                Header = new DVHeader
                {
                    Title = chart.Header.Title,
                    Style = chart.Header.Style,
                    TextStyle = chart.Header.TextStyle,
                    Height = chart.Header.Height,
                    HAlign = chart.Header.HAlign,
                    VAlign = chart.Header.VAlign
                },
                Legend = new DVGlobalLegend
                {
                    Hidden = chart.Legend.Hidden,
                    Orientation = chart.Legend.Orientation,
                    Position = chart.Legend.Position,
                    Style = chart.Legend.Style,
                    TextStyle = chart.Legend.TextStyle,
                    TitleStyle = chart.Legend.TitleStyle,
                    Wrapping = chart.Legend.Wrapping
                },
                Palette = chart.Palette,
                CustomPalette = chart.CustomPalette.ToArray(),
                PlotArea = new DVPlotArea
                {
                    Axes = ConvertAxes(chart.PlotArea.Axes),
                    Legends = ConvertLegends(chart.PlotArea.Legends),
                    Style = chart.PlotArea.Style
                },
                Plots = ConvertPlots(chart.Plots)
            };

            // The finished JSON chart and the source chart are handed to
            // ReportConverter.ConvertDataRegion and then ConvertReportItem. The reverse Convert
            // makes the same two calls in the same order at its end.
            AutoInst.ReportConverter.ConvertDataRegion(jsonChart, chart);
            AutoInst.ReportConverter.ConvertReportItem(jsonChart, chart);
            return jsonChart;
        }
#endregion

#region Convert from JSON Model Methods
        /// <summary>
        /// Copies the plot names into a new collection, so the model holds its own collection
        /// rather than the JSON array. A null array gives an empty collection, never null.
        /// </summary>
        internal static Collection<string> ConvertAxisPlots(string[] plotNames)
        {
            if (plotNames is null)
            {
                return new Collection<string>();
            }
            var retAxisPlots = new Collection<string>();
            retAxisPlots.AddRange(plotNames);
            return retAxisPlots;
        }

        /// <summary>
        /// Creates each axis through owner.CreateAxis, then sets every member. A null member falls
        /// back to ReportDefaults2, an empty string or a new Style. A null array gives an empty
        /// collection. The returned collection is not assigned to owner here; ConvertPlotArea
        /// stores it in the new PlotArea.
        /// </summary>
        internal static Collection<Axis> ConvertAxes(Chart owner, DVAxis[] axes)
        {
            var ret = new Collection<Axis>();
            if (axes is null)
            {
                return ret;
            }
            ret.AddRange(axes.Select(axis =>
                {
                    var reportAxis = owner.CreateAxis();
                    reportAxis.AxisLine = axis.AxisLine ?? AutoInst.ReportDefaults2.ChartAxisAxisLine;
                    reportAxis.Format = axis.Format ?? string.Empty;
                    reportAxis.LabelAngle = axis.LabelAngle ?? AutoInst.ReportDefaults2.ChartAxisLabelAngle;
                    reportAxis.LabelRowCount = axis.LabelRowCount ?? AutoInst.ReportDefaults2.ChartAxisLabelRowCount;
                    reportAxis.Labels = axis.Labels ?? AutoInst.ReportDefaults2.ChartAxisLabels;
                    reportAxis.LabelStyle = axis.LabelStyle ?? new Style();
                    reportAxis.LineStyle = axis.LineStyle ?? new Style();
                    reportAxis.LogBase = axis.LogBase ?? AutoInst.ReportDefaults2.ChartAxisLogBase;
                    reportAxis.MajorGrid = axis.MajorGrid ?? AutoInst.ReportDefaults2.ChartAxisMajorGrid;
                    reportAxis.MajorGridStyle = axis.MajorGridStyle ?? new Style();
                    reportAxis.MajorTicks = axis.MajorTicks ?? AutoInst.ReportDefaults2.ChartAxisMajorTicks;
                    reportAxis.MajorTickSize = axis.MajorTickSize ?? AutoInst.ReportDefaults2.ChartAxisMajorTicksSize;
                    reportAxis.MajorTickStyle = axis.MajorTickStyle ?? new Style();
                    reportAxis.MajorUnit = axis.MajorUnit ?? string.Empty;
                    reportAxis.Max = axis.Max ?? string.Empty;
                    reportAxis.Min = axis.Min ?? string.Empty;
                    reportAxis.MinorGrid = axis.MinorGrid ?? AutoInst.ReportDefaults2.ChartAxisMinorGrid;
                    reportAxis.MinorGridStyle = axis.MinorGridStyle ?? new Style();
                    reportAxis.MinorTicks = axis.MinorTicks ?? AutoInst.ReportDefaults2.ChartAxisMinorTicks;
                    reportAxis.MinorTickSize = axis.MinorTickSize ?? AutoInst.ReportDefaults2.ChartAxisMinorTicksSize;
                    reportAxis.MinorTickStyle = axis.MinorTickStyle ?? new Style();
                    reportAxis.MinorUnit = axis.MinorUnit ?? string.Empty;
                    reportAxis.Origin = axis.Origin ?? string.Empty;
                    reportAxis.OverlappingLabels = axis.OverlappingLabels ?? AutoInst.ReportDefaults2.ChartAxisOverlappingLabels;
                    // Plot names go through ConvertAxisPlots, so an axis whose JSON lists no plots
                    // gets an empty collection rather than null.
                    reportAxis.Plots = ConvertAxisPlots(axis.Plots);
                    reportAxis.Position = axis.Position ?? AutoInst.ReportDefaults2.ChartAxisPosition;
                    reportAxis.Reversed = axis.Reversed ?? AutoInst.ReportDefaults2.ChartAxisReversed;
                    reportAxis.Scale = axis.Scale ?? AutoInst.ReportDefaults2.ChartAxisScale;
                    reportAxis.Style = axis.Style ?? new Style();
                    reportAxis.TextStyle = axis.TextStyle ?? new Style();
                    reportAxis.Title = axis.Title ?? string.Empty;
                    reportAxis.TitleStyle = axis.TitleStyle ?? new Style();
                    reportAxis.Type = axis.AxisType ?? AutoInst.ReportDefaults2.ChartAxisType;
                    // MaxHeight and MaxWidth share the single MaxWidthHeight default.
                    reportAxis.MaxHeight = axis.MaxHeight ?? AutoInst.ReportDefaults2.MaxWidthHeight;
                    reportAxis.MaxWidth = axis.MaxWidth ?? AutoInst.ReportDefaults2.MaxWidthHeight;
                    // Width and Height are copied as they are, with no fallback, so a missing size
                    // stays missing.
                    reportAxis.Width = axis.Width;
                    reportAxis.Height = axis.Height;
                    reportAxis.LabelField = axis.LabelField ?? string.Empty;
                    // A missing DateMode becomes the enum default. This matches the to-JSON
                    // direction, which writes the default as null.
                    reportAxis.DateMode = axis.DateMode ?? default;
                    return reportAxis;
                }));
            return ret;
        }

        internal static Collection<LegendOption> ConvertLegends(Chart owner, DVLegend[] legends)
        {
            var ret = new Collection<LegendOption>();
            if (legends is null)
            {
                return ret;
            }
            // The JSON legend carries no name, so each legend is created through
            // owner.CreateLegend with a name built from its zero-based position plus one. For
            // example, the third entry (i = 2) becomes Legend3. Names depend only on order, so
            // reordering legends in the JSON renames them.
            ret.AddRange(legends.Select((l, i) =>
                {
                    var reportLegend = owner.CreateLegend(string.Format("Legend{0}", i + 1));
                    reportLegend.Hidden = l.Hidden ?? AutoInst.ReportDefaults2.ChartPlotLegendHidden;
                    reportLegend.Orientation = l.Orientation ?? AutoInst.ReportDefaults2.ChartPlotLegendOrientation;
                    reportLegend.Position = l.Position ?? AutoInst.ReportDefaults2.ChartPlotLegendPosition;
                    reportLegend.Style = l.Style ?? new Style();
                    reportLegend.TextStyle = l.TextStyle ?? new Style();
                    reportLegend.TitleStyle = l.TitleStyle ?? new Style();
                    reportLegend.Title = l.Title ?? string.Empty;
                    reportLegend.IconColor = l.IconColor ?? AutoInst.ReportDefaults2.ChartPlotLegendIconColor;
                    reportLegend.Type = l.LegendType ?? AutoInst.ReportDefaults2.ChartPlotLegendType;
                    reportLegend.MaxHeight = l.MaxHeight ?? AutoInst.ReportDefaults2.MaxWidthHeight;
                    reportLegend.MaxWidth = l.MaxWidth ?? AutoInst.ReportDefaults2.MaxWidthHeight;
                    // A null RangeOptions stays null instead of becoming an empty collection,
                    // matching the ?. copy in the to-JSON ConvertLegends. AddRange returns the
                    // filled collection, so it can be assigned directly.
                    reportLegend.RangeOptions = l.RangeOptions != null ? new Collection<LegendRangeOption>().AddRange(l.RangeOptions) : null;
                    return reportLegend;
                }));
            return ret;
        }

        /// <summary>
        /// Rebuilds the complex-field dictionary. Null keys, values and captions all become empty
        /// strings. Dictionary.Add throws ArgumentException on a repeated key, so keys must be
        /// unique after that mapping, and two subfields with null keys both map to the empty key.
        /// </summary>
        internal static Dictionary<string, FieldItem> ConvertSubfields(DVSubfield[] subfields)
        {
            var fieldItems = new Dictionary<string, FieldItem>();
            if (subfields is null)
            {
                return fieldItems;
            }
            subfields.ForEach(subfield =>
            {
                var fieldItem = new FieldItem(subfield.Value ?? string.Empty, subfield.Caption ?? string.Empty);
                fieldItems.Add(subfield.Key ?? string.Empty, fieldItem);
            });
            return fieldItems;
        }

        /// <summary>
        /// A null field returns an empty SimpleField rather than null, so an encoding always
        /// receives a field object. A missing FieldType counts as Simple, so JSON that omits the
        /// tag is read as a simple field.
        /// </summary>
        internal static EncodingField ConvertField(DVEncodingField field)
        {
            if (field is null)
            {
                return new SimpleField();
            }
            if (field.FieldType == null || field.FieldType == EncodingField.FieldType.Simple)
            {
                var simpleField = new SimpleField();
                // A null entry in Value is skipped, but the caption is still read at the same
                // index i, so each caption stays paired with its value. For example, Value [A,
                // null, C] with Captions [a, b, c] gives items (A, a) and (C, c). A missing
                // Captions array gives null captions.
                if (field.Value != null)
                {
                    for (int i = 0; i < field.Value.Length; i++)
                    {
                        if (field.Value[i] == null) continue;
                        var value = field.Value[i];
                        string caption = field.Captions?[i];
                        var fieldItem = new FieldItem(value, caption);
                        simpleField.Items.Add(fieldItem);
                    }   
                }
                return simpleField;
            }
            else
            {
                // A complex field is rebuilt only from Subfields, through ConvertSubfields. Value
                // and Captions are ignored.
                return new ComplexField()
                {
                    Items = ConvertSubfields(field.Subfields),
                };
            }
        }

        /// <summary>
        /// Called for the Color encoding by ConvertPlotEncodings. It builds a plain
        /// AggregateEncoding whatever DV subtype arrives. A missing Aggregate becomes the enum
        /// type's default through GetValueOrDefault, not the ReportDefaults2 aggregate that
        /// ConvertEncoding uses. A null encoding returns null.
        /// </summary>
        internal static ValueAggregateEncoding.Encoding ConvertColorEncoding(DVAggregateEncoding encoding)
        {
            if (encoding == null)
            {
                return null;
            }

            return new ValueAggregateEncoding.AggregateEncoding()
            {
                Aggregate = encoding.Aggregate.GetValueOrDefault(),
                Field = ConvertField(encoding.Field) as SimpleField,
                Action = AutoInst.ReportConverter.ConvertAction(encoding.Action),
            };
        }

        /// <summary>
        /// Mirrors the to-JSON ConvertEncoding by choosing the model class from the runtime type of
        /// the JSON encoding. Missing members come from ReportDefaults2. The detail and category
        /// SortingAggregate fall back to the same ChartPlotEncodingAggregate default as Aggregate.
        /// A null encoding returns null.
        /// </summary>
        internal static ValueAggregateEncoding.Encoding ConvertEncoding(DVEncoding encoding)
        {
            if (encoding == null)
            {
                return null;
            }

            ValueAggregateEncoding.Encoding parsedEncoding;
            if (encoding is DVAggregateEncoding dVAggregateEncoding)
            {
                parsedEncoding = new ValueAggregateEncoding.AggregateEncoding()
                {
                    Aggregate = dVAggregateEncoding.Aggregate ?? AutoInst.ReportDefaults2.ChartPlotEncodingAggregate,
                    Action = AutoInst.ReportConverter.ConvertAction(dVAggregateEncoding.Action)
                };
            }
            else if (encoding is DVDetailEncoding dVDetailEncoding)
            {
                parsedEncoding = new ValueAggregateEncoding.DetailEncoding()
                {
                    ExcludeNulls = dVDetailEncoding.ExcludeNulls ?? AutoInst.ReportDefaults2.ChartPlotEncodingExcludeNulls,
                    Group = dVDetailEncoding.Group ?? AutoInst.ReportDefaults2.ChartPlotEncodingGroup,
                    Sort = dVDetailEncoding.Sort ?? AutoInst.ReportDefaults2.ChartPlotEncodingSort,
                    SortingField = dVDetailEncoding.SortingField ?? AutoInst.ReportDefaults2.ChartPlotEncodingSortingField,
                    SortingAggregate = dVDetailEncoding.SortingAggregate ?? AutoInst.ReportDefaults2.ChartPlotEncodingAggregate
                };
            }
            else if (encoding is DVTextEncoding dVTextEncoding)
            {
                parsedEncoding = new ValueAggregateEncoding.TextAggregateEncoding()
                {
                    Aggregate = dVTextEncoding.Aggregate ?? AutoInst.ReportDefaults2.ChartPlotEncodingAggregate,
                    Target = dVTextEncoding.Target.GetValueOrDefault()
                };
            }
            else if (encoding is DVCategoryEncoding dVCategoryEncoding)
            {
                parsedEncoding = new ValueAggregateEncoding.CategoryEncoding()
                {
                    Sort = dVCategoryEncoding.Sort ?? AutoInst.ReportDefaults2.ChartPlotEncodingSort,
                    SortingField = dVCategoryEncoding.SortingField ?? AutoInst.ReportDefaults2.ChartPlotEncodingSortingField,
                    SortingAggregate = dVCategoryEncoding.SortingAggregate ?? AutoInst.ReportDefaults2.ChartPlotEncodingAggregate
                };
            }
            else
            {

                // Fallback for the base DVEncoding class. Only the field set below is filled.
                parsedEncoding = new ValueAggregateEncoding.Encoding() ;
            }

            // The field is set once after the branch, so every encoding kind gets it.
            // ConvertField's result goes through an as SimpleField cast before it is stored.
            parsedEncoding.Field = ConvertField(encoding.Field) as SimpleField;
            return parsedEncoding;
        }

        /// <summary>
        /// A null array gives an empty collection. A missing Aggregate takes the ReportDefaults2
        /// aggregate. Unlike ConvertEncoding, ConvertField's result is assigned without a cast.
        /// </summary>
        internal static Collection<ValueAggregateEncoding> ConvertValueAggregateEncodings(DVValueAggregateEncoding[] values)
        {
            if (values == null)
            {
                return new Collection<ValueAggregateEncoding>();
            }
            var ret = new Collection<ValueAggregateEncoding>();
            ret.AddRange(values.Select(value => new ValueAggregateEncoding()
            {
                Aggregate = value.Aggregate ?? AutoInst.ReportDefaults2.ChartPlotEncodingAggregate,
                Field = ConvertField(value.Field)
            }));
            return ret;
        }

        /// <summary>
        /// A null array gives an empty collection. Each element goes through ConvertEncoding and an
        /// as cast, so a result of another class becomes a null entry in the collection.
        /// </summary>
        internal static Collection<ValueAggregateEncoding.AggregateEncoding> ConvertValueEncodings(DVAggregateEncoding[] values)
        {
            if (values == null)
            {
                return new Collection<ValueAggregateEncoding.AggregateEncoding>();
            }
            var ret = new Collection<ValueAggregateEncoding.AggregateEncoding>();
            ret.AddRange(values.Select(value => ConvertEncoding(value) as ValueAggregateEncoding.AggregateEncoding));
            return ret;
        }

        /// <summary>
        /// Same null and cast handling as ConvertValueEncodings, for detail encodings.
        /// </summary>
        internal static Collection<ValueAggregateEncoding.DetailEncoding> ConvertDetailEncodings(DVDetailEncoding[] details)
        {
            if (details == null)
            {
                return new Collection<ValueAggregateEncoding.DetailEncoding>();
            }
            var ret = new Collection<ValueAggregateEncoding.DetailEncoding>();
            ret.AddRange(details.Select(detail => ConvertEncoding(detail) as ValueAggregateEncoding.DetailEncoding));
            return ret;
        }

        /// <summary>
        /// Same null and cast handling as ConvertValueEncodings, for text encodings.
        /// </summary>
        internal static Collection<ValueAggregateEncoding.TextAggregateEncoding> ConvertTextEncodings(DVTextEncoding[] texts)
        {
            if (texts == null)
            {
                return new Collection<ValueAggregateEncoding.TextAggregateEncoding>();
            }
            var ret = new Collection<ValueAggregateEncoding.TextAggregateEncoding>();
            ret.AddRange(texts.Select(text => ConvertEncoding(text) as ValueAggregateEncoding.TextAggregateEncoding));
            return ret;
        }

        /// <summary>
        /// A null config gives a new TextConfig holding whatever values its constructor sets.
        /// Otherwise each missing member comes from ReportDefaults2, or from a new Style for the
        /// two style members.
        /// </summary>
        internal static TextConfig ConvertTextConfig(DVTextConfig config)
        {
            if (config == null)
            {
                return new TextConfig();
            }
            return new TextConfig
            {
                ConnectingLine = config.ConnectingLine ?? new Style(),
                LinePosition = config.LinePosition ?? AutoInst.ReportDefaults2.ChartPlotConfigTextLinePosition,
                Offset = config.Offset ?? AutoInst.ReportDefaults2.ChartPlotConfigTextOffset,
                OverlappingLabels = config.OverlappingLabels ?? AutoInst.ReportDefaults2.ChartPlotConfigTextOverlappingLabels,
                Style = config.Style ?? new Style(),
                TextPosition = config.TextPosition ?? AutoInst.ReportDefaults2.ChartPlotConfigTextPosition,
                Template = config.Template ?? AutoInst.ReportDefaults2.ChartPlotConfigTextTemplate
            };
        }

        /// <summary>
        /// A null config gives a new TooltipConfig. Otherwise a missing template takes the
        /// ReportDefaults2 tooltip template.
        /// </summary>
        internal static TooltipConfig ConvertTooltipConfig(DVTooltipConfig config)
        {
            if (config == null)
            {
                return new TooltipConfig();
            }
            return new TooltipConfig
            {
                Template = config.Template ?? AutoInst.ReportDefaults2.ChartPlotConfigTooltipTemplate
            };
        }

        /// <summary>
        /// A missing target or value takes its ReportDefaults2 default. The argument itself must
        /// not be null, since its members are read without a check.
        /// </summary>
        internal static RuleProperty ConvertRuleProperty(DVRuleProperty ruleProperty)
        {
            return new RuleProperty()
            {
                TargetProperty = ruleProperty.TargetProperty ?? AutoInst.ReportDefaults2.ChartPlotConfigRulePropertyTarget,
                Value = ruleProperty.Value ?? AutoInst.ReportDefaults2.ChartPlotConfigRulePropertyValue
            };
        }

        /// <summary>
        /// A null array gives an empty collection. Otherwise there is one RuleProperty per entry,
        /// in order.
        /// </summary>
        internal static Collection<RuleProperty> ConvertRuleProperties(DVRuleProperty[] ruleProperties)
        {
            if (ruleProperties == null)
            {
                return new Collection<RuleProperty>();
            }
            var ret = new Collection<RuleProperty>();
            ret.AddRange(ruleProperties.Select((DVRuleProperty ruleProperty) => ConvertRuleProperty(ruleProperty)));
            return ret;
        }

        /// <summary>
        /// Name is copied as it is, so it may stay null. A missing condition takes the
        /// ReportDefaults2 rule condition, and nested properties go through ConvertRuleProperties.
        /// </summary>
        internal static Rule ConvertRule(DVRule rule)
        {
            return new Rule()
            {
                Name = rule.Name,
                Condition = rule.Condition ?? AutoInst.ReportDefaults2.ChartPlotConfigRuleCondition,
                RuleProperties = ConvertRuleProperties(rule.RuleProperties)
            };
        }

        /// <summary>
        /// A null array gives an empty collection. Otherwise there is one Rule per entry, in order.
        /// </summary>
        internal static Collection<Rule> ConvertRules(DVRule[] rules)
        {
            if (rules == null)
            {
                return new Collection<Rule>();
            }
            var ret = new Collection<Rule>();
            ret.AddRange(rules.Select((DVRule rule) => ConvertRule(rule)));
            return ret;
        }

        /// <summary>
        /// A null array gives an empty collection. Otherwise there is one Overlay per entry, in
        /// order.
        /// </summary>
        internal static Collection<Overlay> ConvertOverlays(DVOverlay[] overlays)
        {
            if (overlays == null)
            {
                return new Collection<Overlay>();
            }
            var ret = new Collection<Overlay>();
            ret.AddRange(overlays.Select(overlay => ConvertOverlay(overlay)));
            return ret;
        }

        /// <summary>
        /// Starts from a new Overlay and replaces a member only when the JSON supplies it, so the
        /// Overlay's own initial values act as the defaults. Value, LegendLabel and Intercept are
        /// the exception: they are assigned unconditionally, so whatever the JSON holds, null
        /// included, replaces the initial value. A missing name becomes an empty string.
        /// </summary>
        internal static Overlay ConvertOverlay(DVOverlay overlay)
        {
            var ret = new Overlay
            {
                Name = overlay.Name ?? string.Empty
            };
            ret.Style = overlay.Style ?? ret.Style;
            ret.Type = overlay.OverlayType ?? ret.Type;
            ret.Display = overlay.Display ?? ret.Display;
            ret.Field = overlay.Field ?? ret.Field;
            ret.DetailLevel = overlay.DetailLevel ?? ret.DetailLevel;
            ret.Value = overlay.Value;
            ret.Start = overlay.Start ?? ret.Start;
            ret.End = overlay.End ?? ret.End;
            ret.Order = overlay.Order ?? ret.Order;
            ret.Period = overlay.Period ?? ret.Period;
            ret.LegendLabel = overlay.LegendLabel;
            ret.Axis = overlay.Axis ?? ret.Axis;
            ret.AggregateType = overlay.AggregateType ?? ret.AggregateType;
            ret.ForwardForecastPeriod = overlay.ForwardForecastPeriod ?? ret.ForwardForecastPeriod;
            ret.BackwardForecastPeriod = overlay.BackwardForecastPeriod ?? ret.BackwardForecastPeriod;
            ret.Intercept = overlay.Intercept;
            return ret;
        }

        /// <summary>
        /// A null array gives an empty collection. Each entry, null ones included, goes through
        /// ConvertCustomLabel.
        /// </summary>
        internal static Collection<CustomLabel> ConvertCustomLabels(DVCustomLabel[] customLabels)
        {
            if (customLabels == null)
            {
                return new Collection<CustomLabel>();
            }
            var ret = new Collection<CustomLabel>();
            ret.AddRange(customLabels.Select(customLabel => ConvertCustomLabel(customLabel)));
            return ret;
        }

        /// <summary>
        /// Accepts a null label: its text and style become null, OffsetX becomes zero and OffsetY
        /// becomes 0.5in. The same offset fallbacks apply to a label that is present but omits its
        /// offsets.
        /// </summary>
        internal static CustomLabel ConvertCustomLabel(DVCustomLabel customLabel)
        {
            var ret = new CustomLabel
            {
                Text = customLabel?.Text,
                OffsetX = customLabel?.OffsetX ?? Length.Zero,
                OffsetY = customLabel?.OffsetY ?? (Length)"0.5in",
                Style = customLabel?.Style
            };
            return ret;
        }

        /// <summary>
        /// A null array gives an empty collection. Each entry, null ones included, goes through
        /// ConvertPointer.
        /// </summary>
        internal static Collection<Pointer> ConvertPointers(DVPointer[] pointers)
        {
            if (pointers == null)
            {
                return new Collection<Pointer>();
            }
            var ret = new Collection<Pointer>();
            ret.AddRange(pointers.Select(pointer => ConvertPointer(pointer)));
            return ret;
        }

        /// <summary>
        /// Accepts a null pointer: End becomes null, both widths become Length.Empty, and Style
        /// keeps whatever value the new Pointer holds.
        /// </summary>
        internal static Pointer ConvertPointer(DVPointer pointer)
        {
            var ret = new Pointer
            {
                End = pointer?.End,
                NeedlePinWidth = pointer?.NeedlePinWidth ?? Length.Empty,
                NeedleWidth = pointer?.NeedleWidth ?? Length.Empty,
            };
            ret.Style = pointer?.Style ?? ret.Style;
            return ret;
        }

        /// <summary>
        /// A null config gives a new PlotConfig. Otherwise each missing value comes from
        /// ReportDefaults2 or a new Style. SymbolOpacity shares the Opacity default, and
        /// UnpivotData defaults to false. The plot-level bar goes through ConvertPlotBar, so its
        /// missing members stay null. The line and bar-line styles are applied afterwards, onto the
        /// objects this initializer produced.
        /// </summary>
        internal static PlotConfig ConvertPlotConfig(DVPlotConfig config)
        {
            if (config == null)
            {
                return new PlotConfig();
            }
            var ret = new PlotConfig
            {
                Action = AutoInst.ReportConverter.ConvertAction(config.Action),
                BarLines = config.BarLines ?? AutoInst.ReportDefaults2.ChartPlotConfigBarLines,
                Bar = ConvertPlotBar(config.Bar),
                ClippingMode = config.ClippingMode ?? AutoInst.ReportDefaults2.ChartPlotConfigClippingMode,
                Offset = config.Offset ?? AutoInst.ReportDefaults2.ChartPlotConfigOffset,
                InnerRadius = config.InnerRadius ?? AutoInst.ReportDefaults2.ChartPlotConfigInnerRadius,
                LineAspect = config.LineAspect ?? AutoInst.ReportDefaults2.ChartPlotConfigLineAspect,
                AxisMode = config.AxisMode ?? AutoInst.ReportDefaults2.ChartPlotConfigAxisMode,
                ShowNulls = config.ShowNulls ?? AutoInst.ReportDefaults2.ChartPlotConfigShowNulls,
                StartAngle = config.StartAngle ?? AutoInst.ReportDefaults2.ChartPlotConfigStartAngle,
                Style = config.Style ?? new Style(),
                SwapAxes = config.SwapAxes ?? AutoInst.ReportDefaults2.ChartPlotConfigSwapAxes,
                Sweep = config.Sweep ?? AutoInst.ReportDefaults2.ChartPlotConfigSweep,
                Symbols = config.Symbols ?? AutoInst.ReportDefaults2.ChartPlotConfigSymbols,
                SymbolShape = config.SymbolShape ?? AutoInst.ReportDefaults2.ChartPlotConfigSymbolShape,
                SymbolStyle = config.SymbolStyle ?? new Style(),
                Text = ConvertTextConfig(config.Text),
                Tooltip = ConvertTooltipConfig(config.Tooltip),
                Opacity = config.Opacity ?? AutoInst.ReportDefaults2.ChartPlotConfigOpacity,
                SymbolOpacity = config.SymbolOpacity ?? AutoInst.ReportDefaults2.ChartPlotConfigOpacity,
                SymbolSize = config.SymbolSize ?? AutoInst.ReportDefaults2.ChartPlotConfigSymbolSize,
                Rules = ConvertRules(config.Rules),
                Overlays = ConvertOverlays(config.Overlays),
                CustomLabels = ConvertCustomLabels(config.CustomLabels),
                Pointers = ConvertPointers(config.Pointers),
                UnpivotData = config.UnpivotData ?? false,
            };

            // The JSON line style is laid over the border of ret.Style after Style is assigned, so
            // it takes precedence over the border in config.Style. Color is written whenever
            // present. Style and width are written only when they differ from None and 1pt, the
            // values ConvertLineStyle emits for inherited members. For example, {Red, None, 2pt}
            // sets the color and width and leaves the border style as config.Style had it.
            if(config.LineStyle != null)
            {
                if (config.LineStyle.Color != null)
                {
                    ret.Style.BorderColor.Default = config.LineStyle.Color;
                }
                if (config.LineStyle.Style != ExpressionInfo.Parse("None"))
                {
                    // If the style member is missing, the ?? writes None into the border.
                    ret.Style.BorderStyle.Default = config.LineStyle.Style ?? ExpressionInfo.Parse("None");
                }
                if (config.LineStyle.Width != ExpressionInfo.Parse("1pt"))
                {
                    ret.Style.BorderWidth.Default = config.LineStyle.Width ?? ExpressionInfo.Parse("1pt");
                }
            }

            // The bar line style is always written. Any missing member becomes Black, Solid or 1pt
            // (the ConvertBarLineStyle fallbacks), so an absent BarLineStyle yields a solid black
            // 1pt line.
            ret.BarLineStyle.BorderColor.Default = config.BarLineStyle?.Color ?? ExpressionInfo.Parse("Black");
            ret.BarLineStyle.BorderStyle.Default = config.BarLineStyle?.Style ?? ExpressionInfo.Parse("Solid");
            ret.BarLineStyle.BorderWidth.Default = config.BarLineStyle?.Width ?? ExpressionInfo.Parse("1pt");

            return ret;
        }

        /// <summary>
        /// A null input gives a new PlotEncodings. Color goes through ConvertColorEncoding, and the
        /// other single encodings through ConvertEncoding with an as cast each. The list helpers
        /// return empty collections for null lists.
        /// </summary>
        internal static PlotEncodings ConvertPlotEncodings(DVPlotEncodings encodings)
        {
            if (encodings == null)
            {
                return new PlotEncodings();
            }
            return new PlotEncodings
            {
                Category = ConvertEncoding(encodings.Category) as ValueAggregateEncoding.CategoryEncoding,
                Color = ConvertColorEncoding(encodings.Color) as ValueAggregateEncoding.AggregateEncoding,
                Details = ConvertDetailEncodings(encodings.Details),
                Shape = ConvertEncoding(encodings.Shape) as ValueAggregateEncoding.AggregateEncoding,
                Size = ConvertEncoding(encodings.Size) as ValueAggregateEncoding.AggregateEncoding,
                Values = ConvertValueAggregateEncodings(encodings.Values),
                Texts = ConvertTextEncodings(encodings.Texts)
            };
        }

        /// <summary>
        /// A null array gives an empty collection. Config and encodings are converted first. Name,
        /// Type, PlotChartType and PlotChartSubtype each fall back to their own ReportDefaults2
        /// value when missing.
        /// </summary>
        internal static Collection<Plot> ConvertPlots(DVPlot[] plots)
        {
            if (plots == null)
            {
                return new Collection<Plot>();
            }
            var ret = new Collection<Plot>();
            ret.AddRange(plots.Select(plot =>
            {
                var reportPlot = new Plot
                {
                    Config = ConvertPlotConfig(plot.Config),
                    Encodings = ConvertPlotEncodings(plot.Encodings),
                };
                reportPlot.Name = plot.PlotName ?? AutoInst.ReportDefaults2.ChartPlotName;
                reportPlot.Type = plot.PlotType ?? AutoInst.ReportDefaults2.ChartPlotType;
                reportPlot.PlotChartType = plot.PlotChartType ?? AutoInst.ReportDefaults2.PlotChartType;
                reportPlot.PlotChartSubtype = plot.PlotChartSubtype ?? AutoInst.ReportDefaults2.PlotChartSubtype;
                return reportPlot;
            }));
            return ret;
        }

        /// <summary>
        /// Fills an existing header or footer object in place instead of creating one, so
        /// destination must be non-null. A null source leaves destination unchanged. Height is
        /// copied as it is. A missing HAlign becomes the enum default, while a missing VAlign
        /// becomes Middle.
        /// </summary>
        internal static void CopyHeaderFooterData(DVHeaderFooter source, HeaderFooterOption destination)
        {
            if (source is null)
            {
                return;
            }
            destination.Title = source.Title ?? string.Empty;
            destination.Style = source.Style ?? new Style();
            destination.Height = source.Height;
            destination.HAlign = source.HAlign ?? default;
            destination.VAlign = source.VAlign ?? VAlign.Middle;
            destination.TextStyle = source.TextStyle ?? new Style();
        }

        /// <summary>
        /// Converts the chart-level bar. Each missing member falls back to ReportDefaults2, and a
        /// null bar gives a new BarOption.
        /// </summary>
        internal static BarOption ConvertBar(DVBar bar)
        {
            if (bar == null)
            {
                return new BarOption();
            }
            return new BarOption
            {
                BottomWidth = bar.BottomWidth ?? AutoInst.ReportDefaults2.ChartBarBottomWidth,
                NeckHeight = bar.NeckHeight ?? AutoInst.ReportDefaults2.ChartBarNeckHeight,
                Overlap = bar.Overlap ?? AutoInst.ReportDefaults2.ChartBarOverlap,
                TopWidth = bar.TopWidth ?? AutoInst.ReportDefaults2.ChartBarTopWidth,
                Width = bar.Width ?? AutoInst.ReportDefaults2.ChartBarWidth
            };
        }

        /// <summary>
        /// Converts the plot-level bar without defaults, unlike ConvertBar. A null bar, or a null
        /// member, leaves the matching BarOption member null.
        /// </summary>
        internal static BarOption ConvertPlotBar(DVBar bar)
        {
            return new BarOption
            {
                BottomWidth = bar?.BottomWidth,
                NeckHeight = bar?.NeckHeight,
                Overlap = bar?.Overlap,
                TopWidth = bar?.TopWidth,
                Width = bar?.Width
            };
        }

        /// <summary>
        /// A null legend gives a new GlobalLegendOption. Otherwise missing members come from the
        /// chart-level legend defaults in ReportDefaults2, or from a new Style.
        /// </summary>
        internal static GlobalLegendOption ConvertGlobalLegend(DVGlobalLegend legend)
        {
            if (legend == null)
            {
                return new GlobalLegendOption();
            }
            return new GlobalLegendOption
            {
                Hidden = legend.Hidden ?? AutoInst.ReportDefaults2.ChartLegendHidden,
                Orientation = legend.Orientation ?? AutoInst.ReportDefaults2.ChartLegendOrientation,
                Position = legend.Position ?? AutoInst.ReportDefaults2.ChartLegendPosition,
                Style = legend.Style ?? new Style(),
                TextStyle = legend.TextStyle ?? new Style(),
                TitleStyle = legend.TitleStyle ?? new Style(),
                Wrapping = legend.Wrapping ?? AutoInst.ReportDefaults2.ChartLegendWrapping
            };
        }

        /// <summary>
        /// A null plot area gives an empty PlotArea. The owner chart is needed because ConvertAxes
        /// and ConvertLegends create axes and legends through its CreateAxis and CreateLegend.
        /// </summary>
        internal static PlotArea ConvertPlotArea(Chart owner, DVPlotArea plotArea)
        {
            var ret = new PlotArea();
            if (plotArea == null)
            {
                return ret;
            }
            ret.Axes = ConvertAxes(owner, plotArea.Axes);
            ret.Legends = ConvertLegends(owner, plotArea.Legends);
            ret.Style = plotArea.Style ?? new Style();
            return ret;
        }

        internal static Chart Convert(DVChart chart)
        {
            // A null palette list becomes an empty ExpressionInfoCollection, and a null plot list
            // becomes an empty collection. A missing description becomes an empty expression
            // string.
            var reportChart = new Chart
            {
                AccessibleDescription = chart.AccessibleDescription ?? ExpressionInfo.EmptyString,
                Bar = ConvertBar(chart.Bar),
                Legend = ConvertGlobalLegend(chart.Legend),
                Palette = chart.Palette ?? AutoInst.ReportDefaults2.ChartPalette,
                CustomPalette = new ExpressionInfoCollection().
                    AddRange(chart.CustomPalette ?? Array.Empty<ExpressionInfo>()),
                Plots = ConvertPlots(chart.Plots),
                Style = chart.Style ?? new Style()
            };
            // Header and Footer are filled in place on the objects the new Chart already holds. A
            // null JSON header or footer leaves the object the Chart was constructed with.
            CopyHeaderFooterData(chart.Header, reportChart.Header);
            CopyHeaderFooterData(chart.Footer, reportChart.Footer);
            // The plot area is converted only after the Chart exists, because its axes and legends
            // are created through that chart.
            reportChart.PlotArea = ConvertPlotArea(reportChart, chart.PlotArea);
            // The same ReportConverter pair as in the to-JSON Convert, called in the same order
            // with the arguments reversed.
            AutoInst.ReportConverter.ConvertDataRegion(reportChart, chart);
            AutoInst.ReportConverter.ConvertReportItem(reportChart, chart);
            return reportChart;
        }
#endregion
    }
}
