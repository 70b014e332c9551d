/*
 * Turns Excel chart state into option objects for a DataVisualization chart: data-point format
 * rules, data-label text templates, and a plot's value, category, detail, color, size and text
 * encodings. CreatePlotEncodings assembles the plot by calling CreateValueEncodings,
 * CreateDetailEncodings, CreateColorEncoding and BuildContentEncodings with the same field names,
 * so literals such as "level0", "date" or "bubbleSizeField" must agree across these methods and
 * with the data rows that carry them. Rule conditions are written as expression strings over
 * current.dimension and current.detail. GroupSeries buckets series by chart-type code, and
 * BuildColorOptions then walks those buckets. Several methods write class fields shared with the
 * other parts of this partial class.
 */
using System;
using System.Collections.Generic;
using System.Text;
using GrapeCity.DataVisualization.Options;
using GrapeCity.Documents.Excel.Drawing;
using AxisGroup = GrapeCity.Documents.Excel.Drawing.AxisGroup;
using AxisType = GrapeCity.Documents.Excel.Drawing.AxisType;
using ChartType = GrapeCity.Documents.Excel.Drawing.ChartType;
using DisplayUnit = GrapeCity.Documents.Excel.Drawing.DisplayUnit;
using FillType = GrapeCity.Documents.Excel.Drawing.FillType;

namespace GrapeCity.Documents.Excel.ViewModel
{
    internal partial class ChartOptionsBuilder
    {
        /// <summary>
        /// Builds one conditional rule that restyles a single data point whose format or label text
        /// differs from its series. Stroke, stroke width, dash pattern, fill and text template are
        /// gathered into one property list. If nothing was gathered, the method returns null, so
        /// callers must handle a null rule.
        /// </summary>
        private IRuleOption CreateDataPointRule(DataPointFormat point, string dimension, ChartTypeOptions options, double scale)
        {
            // A colour type of None counts as no fill. A line also needs a positive weight, so a
            // zero-weight line with a colour yields no stroke properties.
            bool hasFill = point.HasFormat && point.Format2.Fill != null && point.Format2.Fill.Color.ColorType != SolidColorType.None;
            bool hasLine = point.HasFormat && point.Format2.Line != null && point.Format2.Line.Color.ColorType != SolidColorType.None && point.Format2.Line.Weight > 0;
            // For circular charts, as decided by ChartTypeHelper, the rule condition built at the
            // end changes which name is matched against current.dimension.
            bool isCircular = ChartTypeHelper.IsCircularType(point.Chart.ChartType);
            string target = "DataPoint";
            List<IRuleActionPropertyOption> properties = new List<IRuleActionPropertyOption>();
            if (hasFill | hasLine)
            {
                // The line styling comes back packed in a ColorStop: its StartValue is read as the
                // stroke width and its Caption as the dash pattern below. A null result means no
                // stroke properties are emitted, even when hasLine is true.
                ColorStop lineOptions = this.BuildLineOptions(point.Format2, false, true, false);
                IFillFormat fill;
                if (lineOptions != null)
                {
                    string strokeColor = ToCssColor(point.Format2.Line.Color, false, true, false);
                    properties.Add(new _RuleActionPropertyOption
                    {
                        name = "style.stroke",
                        value = (object)strokeColor
                    });
                    // A width of zero or less falls back to 1.0. Otherwise the width goes through
                    // ScaleStrokeWidth, so 2 at scale 1.5 gives 3.
                    _RuleActionPropertyOption strokeWidth = new _RuleActionPropertyOption
                    {
                        name = "style.strokeWidth",
                        value = (object)((lineOptions.StartValue > 0.0) ? this.ScaleStrokeWidth(lineOptions.StartValue, scale) : 1.0)
                    };
                    properties.Add(strokeWidth);
                    // The same option instance is also recorded in the class field
                    // ruleActionProperties, so a later change to its value shows through both
                    // lists.
                    ruleActionProperties.Add(strokeWidth);
                    properties.Add(new _RuleActionPropertyOption
                    {
                        name = "style.strokeDasharray",
                        value = (object)lineOptions.Caption
                    });
                }
                // The fill is checked again here, separately from hasFill. Only a solid fill with
                // an automatic colour is left out of the rule's properties.
                fill = ((point.Format2 != null && point.Format2.Fill != null) ? point.Format2.Fill : null);
                if (fill != null && !this.IsAutomaticFill(fill))
                {
                    // CreateFillColor may yield a gradient, and ToCssColor(IColorOption) keeps
                    // only its first stop colour, so a gradient fill is reduced to one CSS colour
                    // in the rule.
                    IColorOption fillColor = CreateFillColor(fill, false, true, false, false);
                    properties.Add(new _RuleActionPropertyOption
                    {
                        name = "style.fill",
                        value = (object)this.ToCssColor(fillColor)
                    });
                }
            }
            // A series whose text is not automatic supplies a fixed label text template through
            // GetText(null).
            if (!point.Series.AutoText)
            {
                properties.Add(new _RuleActionPropertyOption
                {
                    name = "text.template",
                    value = (object)point.Series.GetText(null)
                });
            }
            if (properties.Count > 0)
            {
                // The rule targets DataPoint elements for the given dimension and series name.
                // CreateAndRule decides, from isCircular, which of the two names is compared with
                // which key.
                _RuleOption rule = this.CreateAndRule(target, dimension, point.GetSeriesName(), isCircular);
                rule.actions.Add(new _RuleActionOption
                {
                    targetElement = target,
                    properties = properties
                });
                return rule;
            }
            return null;
        }

        /// <summary>
        /// Only a solid fill whose colour is Automatic counts. A gradient or pattern fill with an
        /// automatic colour returns false.
        /// </summary>
        private bool IsAutomaticFill(IFillFormat fill)
        {
            if (fill.Type == FillType.Solid && fill.Color.ColorType == SolidColorType.Automatic)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Reduces a colour option to one CSS colour string. Null, and any option type other than
        /// the three handled here, yield "transparent". A linear or radial gradient yields the
        /// colour of its first stop, so a gradient running from red to blue becomes red.
        /// </summary>
        private string ToCssColor(IColorOption color)
        {
            if (color == null)
            {
                return "transparent";
            }
            if (color.type == ColorOptionType.LinearGradient)
            {
                return ((ILinearGradientOption)(object)color).colorStops[0].color;
            }
            if (color.type == ColorOptionType.RadialGradient)
            {
                return ((IRadialGradientOption)(object)color).colorStops[0].color;
            }
            if (color.type == ColorOptionType.CssColor)
            {
                return ((_CssColorOption)(object)color).color;
            }
            return "transparent";
        }

        /// <summary>
        /// Creates a rule of the given type whose condition is an expression string. The always
        /// flag wins over byDimension: with always set, the condition is "true" whatever the name.
        /// Otherwise the name "Sales" gives current.dimension = "Sales" when byDimension is set,
        /// and current.detail = "Sales" when it is not. The name is inserted as is between double
        /// quotes.
        /// </summary>
        private _RuleOption CreateRuleOption(string type, string name, bool byDimension, bool always)
        {
            _RuleOption rule = new _RuleOption();
            if (always)
            {
                rule.condition = "true";
            }
            else if (byDimension)
            {
                rule.condition = $"current.dimension = \"{name}\"";
            }
            else
            {
                rule.condition = $"current.detail = \"{name}\"";
            }
            rule.type = type;
            return rule;
        }

        /// <summary>
        /// Builds the data-label text template, or returns null when no part is enabled or the
        /// chart is a TreeMap or Sunburst. Enabled parts follow a fixed order (series name,
        /// category name, value, percentage, bubble size) and are joined with the labels'
        /// Separator. Each part is a braced placeholder naming a data field. For example, on a
        /// chart that is not pie-based, with categoryField "c", valueField "v", format "0.0" and
        /// separator ", ", showing category and value gives "{c.value}, {v.value:0.0}".
        /// </summary>
        private string BuildLabelTemplate(SeriesDataLabels labels, string dimensionField, string detailField, string categoryField, string valueField, ChartTypeOptions options, int levelCount)
        {
            bool showValue = labels.ShowValue;
            bool showCategoryName = labels.ShowCategoryName;
            bool showSeriesName = labels.ShowSeriesName;
            bool showPercentage = labels.ShowPercentage;
            bool showBubbleSize = labels.ShowBubbleSize;
            List<string> list = new List<string>();
            bool isPieBased = options.IsPieBased;
            string chartKind = options.ChartKind;
            if (chartKind == "TreeMap" || chartKind == "Sunburst")
            {
                return null;
            }
            if (showSeriesName)
            {
                // Pie-based charts swap the roles of the two fields: the series name is read from
                // the category field and the category name from the detail field.
                // BuildContentEncodings makes the same swap.
                list.Add($"{{{((isPieBased) ? categoryField : detailField)}.value}}");
            }
            string text;
            if (showCategoryName)
            {
                if (chartKind == "TreeMap")
                {
                    list.Add(string.Format("{{{0}}}\n{{{1}}}", new object[2] { "treeMapCat", "treeMapSubCat" }));
                }
                else if (chartKind == "Sunburst")
                {
                    string text2 = "";
                    for (int i = 0; i < levelCount; i++)
                    {
                        text2 += string.Format("{{{0}}}", new object[1] { "level" + i });
                    }
                    list.Add(text2);
                }
                else if (options.IsAreaBaseline)
                {
                    // Area charts with a baseline take their category text from the "name" field,
                    // which BuildContentFields and BuildContentEncodings also emit in this case.
                    list.Add(string.Format("{{{0}.value}}", new object[1] { "name" }));
                }
                else
                {
                    list.Add($"{{{((isPieBased) ? detailField : categoryField)}.value}}");
                }
            }
            text = labels.NumberFormat;
            if (showValue)
            {
                string text3 = "";
                // The display unit always comes from the primary value axis of the labels'
                // chart-type group.
                ChartAxis axis = labels.ChartTypeInfo.Axes.GetAxis(AxisType.Value, AxisGroup.Primary);
                if (axis != null && axis.DisplayUnitKind != DisplayUnit.None)
                {
                    double factor = axis.DisplayUnitFactor(axis.DisplayUnitKind);
                    text3 = ":" + string.Join("", new object[5] { "{formatter:", text, ",displayUnitValue:", factor, "}" });
                }
                else if (!string.IsNullOrEmpty(text))
                {
                    text3 = ":" + text;
                }
                list.Add($"{{{valueField}.value{text3}}}");
            }
            if (showPercentage)
            {
                // Percentages default to the "0%" pattern. The labels' own number format replaces
                // it only when that format contains a percent sign, so "0.0%" is used but "0.00"
                // is not.
                string text4 = "0%";
                if (!string.IsNullOrEmpty(text) && text.IndexOf("%", StringComparison.Ordinal) >= 0)
                {
                    text4 = text;
                }
                list.Add("{PercentageCategory:" + text4 + "}");
            }
            if (showBubbleSize)
            {
                list.Add($"{{{"bubbleSizeField"}.value}}");
            }
            // When every flag is off, the list is empty and the method returns null rather than an
            // empty template.
            if (list.Count <= 0)
            {
                return null;
            }
            return string.Join(labels.Separator, list);
        }

        /// <summary>
        /// Builds a Group rule matching any of the given detail names, so ["A", "B"] gives
        /// OR(current.detail = "A",current.detail = "B"). Each name is followed by a comma and the
        /// last comma is removed afterwards, so the list needs at least one name.
        /// </summary>
        private _RuleOption CreateGroupRule2(List<string> details)
        {
            _RuleOption rule = new _RuleOption();
            StringBuilder stringBuilder = new StringBuilder();
            foreach (string item in details)
            {
                stringBuilder.Append($"current.detail = \"{item}\",");
            }
            stringBuilder.Remove(stringBuilder.Length - 1, 1);
            rule.condition = $"OR({stringBuilder.ToString()})";
            rule.type = "Group";
            return rule;
        }

        /// <summary>
        /// Builds a rule that matches one dimension value and one detail value together. When
        /// byDimension is set, first is compared with current.dimension and second with
        /// current.detail. When it is clear, first is compared with current.detail and second with
        /// current.dimension. CreateDataPointRule passes its isCircular flag here.
        /// </summary>
        private _RuleOption CreateAndRule(string type, string first, string second, bool byDimension)
        {
            _RuleOption rule = new _RuleOption();
            if (byDimension)
            {
                rule.condition = $"AND(current.dimension = \"{first}\", current.detail = \"{second}\")";
            }
            else
            {
                rule.condition = $"AND(current.detail = \"{first}\", current.dimension = \"{second}\")";
            }
            rule.type = type;
            return rule;
        }

        /// <summary>
        /// Scales a stroke width for rendering. Zero stays zero, and a scale of exactly 1 returns
        /// the width unchanged, even when it is below 1. Any other scale clamps the result to at
        /// least 1: width 0.5 at scale 0.5 gives 1 rather than 0.25, and width 2 at scale 1.5 gives
        /// 3.
        /// </summary>
        private double ScaleStrokeWidth(double width, double scale)
        {
            if (width == 0.0)
            {
                return 0.0;
            }
            if (scale == 1.0)
            {
                return width;
            }
            return Math.Max(1.0, width * scale);
        }

        /// <summary>
        /// Assembles the plot encodings from the helper methods in this file. Only seriesList[0]
        /// drives the detail encodings and the single-series check, so the list must not be empty.
        /// The whole seriesList goes to BuildContentEncodings for label fields.
        /// </summary>
        private IPlotEncodingsOption CreatePlotEncodings(ChartTypeOptions options, ChartType chartType, string valueField, string detailField, List<ChartSeries> seriesList, string categoryField)
        {
            ChartSeries series = seriesList[0];
            _PlotEncodingsOption plotEncodings = new _PlotEncodingsOption();
            plotEncodings.values = this.CreateValueEncodings(options, valueField, categoryField);
            // Funnel, radar and stacked bar charts get a separate category encoding, matching
            // CreateValueEncodings, which puts only the value field on their values encoding.
            // Nulls are excluded from these categories.
            if (ChartTypeHelper.IsFunnel(chartType) || options.ChartKind == "Radar" || (options.ChartKind == "Bar" && options.Grouping == Group.Stack))
            {
                plotEncodings.category = new _CategoryEncodingOption();
                plotEncodings.category.field = categoryField;
                plotEncodings.category.excludeNulls = true;
            }
            plotEncodings.details = this.CreateDetailEncodings(options, detailField, categoryField, series);
            // Colour normally groups by series, through the detail field. A single series on a
            // non-circular chart whose points are not all default is coloured per category
            // instead, and the class field hideSeriesItems is set to true.
            string defaultGroupColumn = detailField;
            if (series.Chart.SeriesCollection.Count == 1 && !ChartTypeHelper.IsCircularType(chartType) && !series.AreAllPointsDefault())
            {
                defaultGroupColumn = categoryField;
                hideSeriesItems = true;
            }
            plotEncodings.color = this.CreateColorEncoding(options, defaultGroupColumn);
            // Bubble charts size their marks by the fixed "bubbleSizeField" column, the same name
            // used by the label template and the content fields.
            if (options.IsBubble)
            {
                plotEncodings.size = new _SizeEncodingOption();
                plotEncodings.size.field = "bubbleSizeField";
            }
            List<IContentEncodingOption> list = this.BuildContentEncodings(seriesList, detailField, categoryField, valueField, options);
            // When the chart has a primary category axis, a "label" field is appended to the text
            // encodings after the per-series label fields.
            if (Chart?.Axes?.GetAxis(AxisType.Category, AxisGroup.Primary) != null)
            {
                list.Add(new _ContentEncodingOption
                {
                    field = "label"
                });
            }
            if (list != null)
            {
                plotEncodings.text = list;
            }
            return plotEncodings;
        }

        /// <summary>
        /// Lists every data field the plot may show as content. Stock kinds use fixed column names
        /// matching CreateValueEncodings: Candlestick has date, high, low, open and close,
        /// HighLowOpenClose omits open, and stock-volume has date and volume. Hierarchical kinds
        /// get one field per category level plus a "value" field summed as an aggregate, so
        /// levelCount 3 gives level0, level1, level2 and value. Other kinds get value, category and
        /// detail, with bubble size and "name" appended when those options apply.
        /// </summary>
        private List<IContentEncodingOption> BuildContentFields(ChartTypeOptions options, string detailField, string categoryField, string valueField, int levelCount)
        {
            bool isHierarchical = options.ChartKind == "Sunburst" || options.ChartKind == "TreeMap";
            List<string> list = new List<string>();
            if (options.ChartKind == "Candlestick")
            {
                list.AddRange(new string[5] { "date", "high", "low", "open", "close" });
            }
            else if (options.ChartKind == "HighLowOpenClose")
            {
                list.AddRange(new string[4] { "date", "high", "low", "close" });
            }
            else if (options.IsStockVolume)
            {
                list.AddRange(new string[2] { "date", "volume" });
            }
            else if (isHierarchical)
            {
                for (int i = 0; i < levelCount; i++)
                {
                    list.Add("level" + i);
                }
            }
            else
            {
                list.AddRange(new string[3] { valueField, categoryField, detailField });
                if (options.IsBubble)
                {
                    list.Add("bubbleSizeField");
                }
                if (options.IsAreaBaseline)
                {
                    list.Add("name");
                }
            }
            List<IContentEncodingOption> list2 = new List<IContentEncodingOption>();
            foreach (string item in list)
            {
                list2.Add(new _ContentEncodingOption
                {
                    field = item
                });
            }
            if (isHierarchical)
            {
                list2.Add(new _ContentEncodingOption
                {
                    field = "value",
                    aggregate = Aggregate.sum
                });
            }
            return list2;
        }

        /// <summary>
        /// Collects the fields shown by each series' data labels, flattened across all series in
        /// series order. Series without a DataLabels object add nothing. A field can appear more
        /// than once: two series that both show values each add valueField.
        /// </summary>
        private List<IContentEncodingOption> BuildContentEncodings(List<ChartSeries> seriesList, string detailField, string categoryField, string valueField, ChartTypeOptions options)
        {
            List<IContentEncodingOption> list = new List<IContentEncodingOption>();
            foreach (ChartSeries item in seriesList)
            {
                SeriesDataLabels labels = item.DataLabels;
                int levelCount = item.GetCategoryCount();
                string seriesName = item.SeriesName;
                if (labels == null)
                {
                    continue;
                }
                bool showValue = labels.ShowValue;
                bool showCategoryName = labels.ShowCategoryName;
                bool showSeriesName = labels.ShowSeriesName;
                bool showPercentage = labels.ShowPercentage;
                bool showBubbleSize = labels.ShowBubbleSize;
                bool isPieBased = options.IsPieBased;
                string chartKind = options.ChartKind;
                bool flag = chartKind == "Sunburst" || chartKind == "TreeMap";
                List<IContentEncodingOption> list2 = new List<IContentEncodingOption>();
                // Showing a percentage alone also lists the value field, or "value" for
                // hierarchical kinds.
                if (showValue || showPercentage)
                {
                    _ContentEncodingOption valueOption = new _ContentEncodingOption();
                    if (flag)
                    {
                        valueOption.field = "value";
                        list2.Add(valueOption);
                    }
                    else
                    {
                        valueOption.field = valueField;
                        list2.Add(valueOption);
                    }
                }
                if (showCategoryName)
                {
                    if (flag)
                    {
                        // For TreeMap and Sunburst, the category name covers every hierarchy
                        // level, from level0 up to one below the series' category count.
                        for (int i = 0; i < levelCount; i++)
                        {
                            list2.Add(new _ContentEncodingOption
                            {
                                field = ("level" + i)
                            });
                        }
                    }
                    else if (options.IsAreaBaseline)
                    {
                        list2.Add(new _ContentEncodingOption
                        {
                            field = "name"
                        });
                    }
                    else
                    {
                        List<IContentEncodingOption> list3 = list2;
                        _ContentEncodingOption categoryOption = new _ContentEncodingOption();
                        // Pie-based charts swap the category and detail fields, here and in the
                        // series-name branch below. BuildLabelTemplate makes the same swap.
                        categoryOption.field = ((isPieBased) ? detailField : categoryField);
                        list3.Add(categoryOption);
                    }
                }
                if (showSeriesName)
                {
                    if (flag)
                    {
                        // In hierarchical charts, the series name itself is used as the field
                        // name.
                        list2.Add(new _ContentEncodingOption
                        {
                            field = seriesName
                        });
                    }
                    else
                    {
                        List<IContentEncodingOption> list4 = list2;
                        _ContentEncodingOption seriesOption = new _ContentEncodingOption();
                        seriesOption.field = ((isPieBased) ? categoryField : detailField);
                        list4.Add(seriesOption);
                    }
                }
                if (showBubbleSize)
                {
                    list2.Add(new _ContentEncodingOption
                    {
                        field = "bubbleSizeField"
                    });
                }
                // For TreeMap and Sunburst, the fields gathered above are discarded, and each
                // series with labels contributes only "level0".
                if (flag)
                {
                    list.Add(new _ContentEncodingOption
                    {
                        field = "level0"
                    });
                }
                else if (list2.Count > 0)
                {
                    list.AddRange(list2);
                }
            }
            return list;
        }

        /// <summary>
        /// Hierarchical charts are always coloured by their top level, level0, whatever group field
        /// is passed. Other kinds use the field that CreatePlotEncodings chose.
        /// </summary>
        private IColorEncodingOption CreateColorEncoding(ChartTypeOptions options, string groupField)
        {
            string field = groupField;
            if (options.ChartKind == "TreeMap" || options.ChartKind == "Sunburst")
            {
                field = "level0";
            }
            return new _ColorEncodingOption
            {
                field = field
            };
        }

        /// <summary>
        /// Always returns exactly one detail encoding. For TreeMap and Sunburst, the field is the
        /// level path joined with " &gt; ": a category count of 3 gives "level0 &gt; level1 &gt;
        /// level2", and a count of 0 gives an empty string. Other kinds use detailField.
        /// </summary>
        private List<IDetailEncodingOption> CreateDetailEncodings(ChartTypeOptions options, string detailField, string categoryField, ChartSeries series)
        {
            List<IDetailEncodingOption> list = new List<IDetailEncodingOption>();
            _DetailEncodingOption detailOption = new _DetailEncodingOption();
            string iteratedField = detailField;
            int levelCount = series.GetCategoryCount();
            if (options.ChartKind == "Sunburst" || options.ChartKind == "TreeMap")
            {
                iteratedField = "";
                for (int i = 0; i < levelCount; i++)
                {
                    if (i == 0)
                    {
                        iteratedField += "level" + i;
                    }
                    else
                    {
                        iteratedField += " > level" + i;
                    }
                }
            }
            detailOption.field = iteratedField;
            detailOption.group = options.Grouping;
            // Sunburst always stacks, overriding the grouping from options. Funnels exclude null
            // details.
            if (options.ChartKind == "Sunburst")
            {
                detailOption.group = Group.Stack;
            }
            if (options.IsFunnel)
            {
                detailOption.excludeNulls = true;
            }
            list.Add(detailOption);
            return list;
        }

        /// <summary>
        /// Always returns a list with exactly one value encoding, chosen by chart kind in the order
        /// tested. Candlestick and HighLowOpenClose use a stock field mapping on fixed column
        /// names, the latter without open. Other kinds use a comma-separated field list: stock
        /// volume gives "date, volume", and hierarchical kinds give "value". Radar, stacked bar and
        /// funnel give the value field alone, and any other kind gives category then value, so
        /// categoryField "c" and valueField "v" give "c, v".
        /// </summary>
        private List<IValueEncodingOption> CreateValueEncodings(ChartTypeOptions options, string valueField, string categoryField)
        {
            _StockFieldValueEncodingOption stockOption = null;
            _FieldsValueEncodingOption fieldsOption = null;
            if (options.ChartKind == "Candlestick")
            {
                stockOption = new _StockFieldValueEncodingOption();
                stockOption.field = new _StockFieldOption();
                stockOption.field.x = "date";
                stockOption.field.high = "high";
                stockOption.field.low = "low";
                stockOption.field.open = "open";
                stockOption.field.close = "close";
            }
            else if (options.ChartKind == "HighLowOpenClose")
            {
                stockOption = new _StockFieldValueEncodingOption();
                stockOption.field = new _StockFieldOption();
                stockOption.field.x = "date";
                stockOption.field.high = "high";
                stockOption.field.low = "low";
                stockOption.field.close = "close";
            }
            else if (options.IsStockVolume)
            {
                fieldsOption = new _FieldsValueEncodingOption();
                fieldsOption.field = "date, volume";
            }
            else if (options.ChartKind == "TreeMap" || options.ChartKind == "Sunburst")
            {
                fieldsOption = new _FieldsValueEncodingOption();
                fieldsOption.field = "value";
            }
            else if (options.ChartKind == "Radar" || (options.ChartKind == "Bar" && options.Grouping == Group.Stack))
            {
                fieldsOption = new _FieldsValueEncodingOption();
                fieldsOption.field = valueField;
            }
            else if (options.IsFunnel)
            {
                fieldsOption = new _FieldsValueEncodingOption();
                fieldsOption.field = valueField;
            }
            else
            {
                fieldsOption = new _FieldsValueEncodingOption();
                fieldsOption.field = categoryField + ", " + valueField;
            }
            List<IValueEncodingOption> list = new List<IValueEncodingOption>();
            if (stockOption != null)
            {
                list.Add(stockOption);
            }
            if (fieldsOption != null)
            {
                list.Add(fieldsOption);
            }
            return list;
        }

        /// <summary>
        /// Secondary-axis series map to axis id "x2", and every other axis group maps to "x".
        /// </summary>
        private string GetAxisId(ChartSeries series)
        {
            return "x" + ((series.AxisGroup == AxisGroup.Secondary) ? "2" : "");
        }

        /// <summary>
        /// Splits series by axis group, keeping input order within each group, and treats anything
        /// that is not Primary as secondary. Each group is passed through FindUniqueFormats, and
        /// the results replace the class fields primaryAxisData and secondaryAxisData.
        /// </summary>
        private void SplitByAxisGroup(List<ChartSeries> seriesList)
        {
            List<ChartSeries> list = new List<ChartSeries>();
            List<ChartSeries> list2 = new List<ChartSeries>();
            for (int i = 0; i < seriesList.Count; i++)
            {
                if (seriesList[i].AxisGroup == AxisGroup.Primary)
                {
                    list.Add(seriesList[i]);
                }
                else
                {
                    list2.Add(seriesList[i]);
                }
            }
            primaryAxisData = FindUniqueFormats(list);
            secondaryAxisData = FindUniqueFormats(list2);
        }

        /// <summary>
        /// Buckets the series of the encodings field by chart-type code and builds one SeriesEntry
        /// per distinct code. Item1 holds the entries, sorted when there are two or more. Item2
        /// maps each code to its series in encodings order.
        /// </summary>
        private Tuple<List<SeriesEntry>, Dictionary<string, List<ChartSeries>>> GroupSeries(ChartType chartType)
        {
            Dictionary<string, List<ChartSeries>> dictionary = new Dictionary<string, List<ChartSeries>>();
            List<SeriesEntry> list = new List<SeriesEntry>();
            for (int i = 0; i < encodings.Count; i++)
            {
                ChartSeries series = encodings[i];
                double?[] values = series.Values;
                // A series is dropped when it has value references and every one of them is an
                // error; a single valid reference keeps it. Series with null or empty Values are
                // dropped as well.
                bool flag = series.ValueReferences != null && series.ValueReferences.Count > 0;
                if (series.ValueReferences != null)
                {
                    foreach (CellReference item in series.ValueReferences)
                    {
                        if (!item.IsError)
                        {
                            flag = false;
                            break;
                        }
                    }
                }
                if (flag || values == null || values.Length == 0)
                {
                    continue;
                }
                string key = series.GetChartTypeCode();
                if (!dictionary.ContainsKey(key))
                {
                    List<ChartSeries> list2 = new List<ChartSeries>();
                    list2.Add(series);
                    dictionary.Add(key, list2);
                    // Options are computed only from the first series of each code. The last
                    // argument is true only for the series at index 0 of encodings, so if that
                    // series was dropped, no entry receives true.
                    ChartTypeOptions options = GetChartTypeOptions(series, chartType, i == 0);
                    ChartKind slot = GetSeriesSlot(series.AxisGroup, options.ChartKind);
                    list.Add(new SeriesEntry(key, slot, options, series.SplitSettings));
                }
                else
                {
                    dictionary[key].Add(series);
                }
            }
            if (list.Count > 1)
            {
                // The comparison delegate is created once and cached in
                // AxisComparers.SeriesComparison for later calls. List.Sort is not stable, so
                // entries that compare equal may change order.
                list.Sort(AxisComparers.SeriesComparison ?? (AxisComparers.SeriesComparison = AxisComparers.Instance.CompareEntries));
            }
            return new Tuple<List<SeriesEntry>, Dictionary<string, List<ChartSeries>>>(list, dictionary);
        }

        /// <summary>
        /// Builds the colour list for all grouped series in sorted entry order, handing each series
        /// to the three-argument overload, which appends to the shared list. Each entry's
        /// SeriesName is used as the key into the dictionary that GroupSeries produced.
        /// </summary>
        private List<IColorOption> BuildColorOptions(Tuple<List<SeriesEntry>, Dictionary<string, List<ChartSeries>>> groups)
        {
            List<SeriesEntry> entries = groups.Item1;
            Dictionary<string, List<ChartSeries>> seriesByKey = groups.Item2;
            List<IColorOption> list = new List<IColorOption>();
            for (int i = 0; i < entries.Count; i++)
            {
                string key = entries[i].SeriesName;
                ChartTypeOptions options = entries[i].Options;
                foreach (ChartSeries series in seriesByKey[key])
                {
                    BuildColorOptions(list, series, options);
                    // For hierarchical charts, the method returns right after the first series of
                    // their entry, skipping all later series and entries.
                    if (options.ChartKind == "Sunburst" || options.ChartKind == "TreeMap")
                    {
                        return list;
                    }
                }
                // After a radar entry, one transparent colour is appended for each series of the
                // following entry. These come ahead of the colours those series get on the next
                // pass of the loop.
                if (i + 1 < entries.Count && entries[i + 1] != null && options.ChartKind == "Radar")
                {
                    key = entries[i + 1].SeriesName;
                    foreach (ChartSeries nextSeries in seriesByKey[key])
                    {
                        list.Add(new _CssColorOption
                        {
                            color = "transparent"
                        });
                    }
                }
            }
            return list;
        }
    }
}
