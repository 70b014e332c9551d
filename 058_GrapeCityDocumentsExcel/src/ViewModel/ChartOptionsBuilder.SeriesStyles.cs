/*
 * Turns spreadsheet chart series settings into option objects for the chart rendering library:
 * trendline overlays, per-series style options, and data-label and group rules. CreateSeriesStyles
 * walks the series list. For each series it gets line settings from GetSeriesStyle, marker
 * settings from GetMarkerInfo and a key from GetSeriesName, and it appends each key and
 * value-field pair to the caller's seriesKeys list. GetSeriesName shares a name-count dictionary
 * with MakeUniqueName across calls and may set the class-level hasEmptySeriesName flag.
 * AddTrendlines appends one typed overlay to a caller-supplied list. CreateDataPointRule and
 * CreateGroupRule return rule options keyed by series display name, or null, and
 * CreateDataPointRule also records some of its properties in the class-level ruleActionProperties
 * list.
 */
using System.Collections.Generic;
using GrapeCity.Documents.Excel.Drawing;
using GrapeCity.DataVisualization.Options;
using TrendlineType = GrapeCity.Documents.Excel.Drawing.TrendlineType;
using DataLabelPosition = GrapeCity.Documents.Excel.Drawing.DataLabelPosition;
using MarkerStyle = GrapeCity.Documents.Excel.Drawing.MarkerStyle;
using LineDashStyle = GrapeCity.Documents.Excel.Drawing.LineDashStyle;

namespace GrapeCity.Documents.Excel.ViewModel
{
	internal partial class ChartOptionsBuilder
	{
        /// <summary>
        /// Builds one trendline overlay and appends it to trendlineOptions. Type-specific settings
        /// are filled in by the switch, then shared display, label and line style are applied to
        /// whichever object was created. fieldAxisKey becomes the only detail key, and fileds
        /// limits the series fields only when it is non-empty.
        /// </summary>
        private void AddTrendlines(Trendline trendline, string fieldAxisKey, List<string> fileds,
            List<IOverlayOption> trendlineOptions)
        {
            // Every switch branch, including default, assigns this, so it is non-null after the
            // switch. Each branch writes its type-specific fields through casts to the concrete
            // type it just created.
            ITrendlineOverlayOption trandlineDef;
            switch (trendline.Type)
            {
                //不同类型create不同的细化的option；
                case TrendlineType.Logarithmic:
                    {
                        // Logarithmic and Power overlays get only the backward and forward
                        // forecast periods; no intercept is copied for them.
                        trandlineDef = new _LogarithmicTrendlineOverlayOption();
                        (trandlineDef as _LogarithmicTrendlineOverlayOption).forecast.backwardPeriod = trendline.Backward;
                        (trandlineDef as _LogarithmicTrendlineOverlayOption).forecast.forwardPeriod = trendline.Forward;
                        break;
                    }
                // Polynomial carries its order as well as the forecast periods. The intercept is
                // copied only when InterceptIsAuto is false, so an automatic intercept leaves the
                // option's own default in place.
                case TrendlineType.Polynomial:
                    {
                        trandlineDef = new _PolynomialTrendlineOverlayOption();
                        (trandlineDef as _PolynomialTrendlineOverlayOption).order = trendline.Order;
                        (trandlineDef as _PolynomialTrendlineOverlayOption).forecast.backwardPeriod = trendline.Backward;
                        (trandlineDef as _PolynomialTrendlineOverlayOption).forecast.forwardPeriod = trendline.Forward;
                        if (!trendline.InterceptIsAuto)
                        {
                            (trandlineDef as _PolynomialTrendlineOverlayOption).intercept = trendline.Intercept;
                        }
                        break;
                    }
                case TrendlineType.Power:
                    {
                        trandlineDef = new _PowerTrendlineOverlayOption();
                        (trandlineDef as _PowerTrendlineOverlayOption).forecast.backwardPeriod = trendline.Backward;
                        (trandlineDef as _PowerTrendlineOverlayOption).forecast.forwardPeriod = trendline.Forward;
                        break;
                    }
                case TrendlineType.Exponential:
                    {
                        trandlineDef = new _ExponentialTrendlineOverlayOption();
                        (trandlineDef as _ExponentialTrendlineOverlayOption).forecast.backwardPeriod = trendline.Backward;
                        (trandlineDef as _ExponentialTrendlineOverlayOption).forecast.forwardPeriod = trendline.Forward;
                        if (!trendline.InterceptIsAuto)
                        {
                            (trandlineDef as _ExponentialTrendlineOverlayOption).intercept = trendline.Intercept;
                        }
                        break;
                    }
                // A moving average uses only Period; forecast periods and intercept are not set
                // for it.
                case TrendlineType.MovingAvg:
                    {
                        trandlineDef = new _SimpleMovingAverageTrendlineOverlayOption();
                        (trandlineDef as _SimpleMovingAverageTrendlineOverlayOption).period = trendline.Period;
                        break;
                    }
                // Linear and any type not listed above both land here, which matches the fallback
                // in GetTrendlineTypeName.
                default://defaulf类型是Linear
                    {
                        trandlineDef = new _LinearTrendlineOverlayOption();
                        (trandlineDef as _LinearTrendlineOverlayOption).forecast.backwardPeriod = trendline.Backward;
                        (trandlineDef as _LinearTrendlineOverlayOption).forecast.forwardPeriod = trendline.Forward;
                        if (!trendline.InterceptIsAuto)
                        {
                            (trandlineDef as _LinearTrendlineOverlayOption).intercept = trendline.Intercept;
                        }
                        break;
                    }
            }

            //公共的信息
            trandlineDef.display = OverlayDisplay.afterSeries;
            // Group detail level together with the field-axis detail key below ties the overlay to
            // the grouping on that axis.
            trandlineDef.detailLevel = DetailLevel.Group;
            // The type string has to agree with the concrete option class created above. Both
            // switches map the same enum values and send unlisted values to Linear, so they stay
            // in step.
            trandlineDef.type = GetTrendlineTypeName(trendline.Type);
            //设置用到的detailKey
            trandlineDef.detailKey = new List<DataValueType> { (DataValueType)fieldAxisKey };
            //设置用到的series
            if (fileds.Count > 0)
            {
                // With an empty fileds list the field property is left at the option's default
                // rather than set to an empty list.
                trandlineDef.field = fileds;
            }

            //-------------处理label-------------------
            if (trendline.DisplayEquation || trendline.DisplayRSquared)
            {
                //公共显示:equation + rsquare.
                _TrendlineEquationOption textOption = new _TrendlineEquationOption();
                // The text option is created only when the equation, the R-squared value or both
                // are shown. These two flags choose which of them the text includes.
                textOption.equation = trendline.DisplayEquation;
                textOption.rSquaredValue = trendline.DisplayRSquared;
                //1.Text格式化
                textOption.textStyle = CreateTextStyle(trendline.Label.Font, 1);
                //2.text外框线
                var ret = BuildLineOptions(trendline.Label.Format, false, false, false);
                // BuildLineOptions returns a ColorStop whose Color is read as the border colour
                // and whose StartValue is read as the border width.
                textOption.style.stroke = ret.Color;
                textOption.style.strokeWidth = ret.StartValue;
                textOption.style.fill = CreateFillColor(trendline.Label.Format.Fill, false, true, false, false);
                // When AutoText is false, the label's own text (TextFormat.Text2) replaces the
                // generated equation text.
                if (!trendline.Label.AutoText)
                {
                    //自定义样式需要设置label的内容；
                    textOption.equationText = trendline.Label.TextFormat.Text2;
                }

                trandlineDef.text = textOption;
            }

            // The legend label is the trendline name, set whether or not the equation label is
            // shown.
            trandlineDef.label = trendline.Name;

            //线的样式；
            trandlineDef.style = new _StyleOption();
            // The line style comes from Format4. The same ColorStop fields are read here: Color as
            // stroke colour, StartValue as width and Caption as the dash array, which is applied
            // only when it is non-null.
            var back_trendline = BuildLineOptions(trendline.Format4, false, false, false);
            double rOpacity;
            trandlineDef.style.stroke = back_trendline.Color;
            trandlineDef.style.strokeWidth = back_trendline.StartValue;
            if (back_trendline.Caption != null)
                trandlineDef.style.strokeDasharray = back_trendline.Caption;
            // Opacity is 1 minus the value ChartTypeHelper.GetCssAlpha returns for the line
            // colour; a return of 0.25 gives 0.75. When the result is exactly 0, strokeOpacity is
            // not set and keeps its default.
            rOpacity = 1 - ChartTypeHelper.GetCssAlpha(trendline.Format4.Line.Color);
            if (rOpacity != 0)
                trandlineDef.style.strokeOpacity = rOpacity;
            trendlineOptions.Add(trandlineDef);
        }

        //将TrendlineType 转为 trendlineType string 如：LinearTrendline
        private string GetTrendlineTypeName(TrendlineType type)
        {
            // Maps the spreadsheet enum to the type name the overlay expects. Unknown values fall
            // back to "LinearTrendline", as in the default branch of AddTrendlines.
            switch (type)
            {
                case TrendlineType.Logarithmic:
                    return "LogarithmicTrendline";
                case TrendlineType.Linear:
                    return "LinearTrendline";
                case TrendlineType.Polynomial:
                    return "PolynomialTrendline";
                case TrendlineType.Power:
                    return "PowerTrendline";
                case TrendlineType.Exponential:
                    return "ExponentialTrendline";
                case TrendlineType.MovingAvg:
                    return "MovingAverageTrendline";
                default:
                    return "LinearTrendline";
            }
        }

        /// <summary>
        /// Produces one style per series, in list order. Each style is keyed by GetSeriesName, and
        /// the same key and valueField pair is appended to seriesKeys, so the two lists line up by
        /// index. Widths are converted with ScaleStrokeWidth using tmpToSVGScaleEx, and nameCounts
        /// is updated as named series are seen.
        /// </summary>
        private List<ISeriesStyleOption> CreateSeriesStyles(List<ChartSeries> seriesList, string valueField,
            Dictionary<string, int> nameCounts, double tmpToSVGScaleEx, ChartTypeOptions typeOptions, List<StringPair> seriesKeys)
        {
            List<ISeriesStyleOption> styles = new List<ISeriesStyleOption>();
            for (int i = 0; i < seriesList.Count; i++)
            {
                ISeriesStyleOption style = new _SeriesStyleOption();
                ChartSeries series = seriesList[i];
                var displayType = series.DisplayChartType;
                ColorStop lineStyle = GetSeriesStyle(series, false, true);
                // The width starts at 0, Line charts default to 2, and any positive width from the
                // series line format overrides both. A Line chart with no set width gets 2; one
                // with width 3 gets 3.
                double strokeWidth = 0;
                if (typeOptions.ChartKind == "Line")
                {
                    strokeWidth = 2;
                }
                if (lineStyle != null && lineStyle.StartValue > 0)
                {
                    strokeWidth = lineStyle.StartValue;
                }
                IColorOption strokeColor = lineStyle != null ? lineStyle.Color : null;
                if (strokeWidth >= 0 || strokeColor != null)
                {
                    if (strokeWidth >= 0)
                    {
                        double scaledWidth = ScaleStrokeWidth(strokeWidth, tmpToSVGScaleEx);
                        // Bubble series put width and colour on the symbol outline instead of the
                        // series stroke. Other series get the same width on all four sides.
                        if (ChartTypeHelper.IsBubbleType(displayType))
                        {
                            style.symbolStrokeWidth = scaledWidth;
                        }
                        else
                        {
                            style.strokeWidth = new _StrokeWidthOption { left = scaledWidth, right = scaledWidth, bottom = scaledWidth, top = scaledWidth };
                        }
                    }
                    if (strokeColor != null)
                    {
                        if (ChartTypeHelper.IsBubbleType(displayType))
                        {
                            style.symbolStroke = strokeColor;
                        }
                        else
                        {
                            style.stroke = strokeColor;
                        }
                    }
                }
                // A marker supplies symbol fill, outline colour and size. Its symbolStroke
                // replaces any bubble outline colour set above, and a positive marker weight
                // replaces the symbol width.
                SeriesInfo marker = GetMarkerInfo(series, false);
                if (marker != null)
                {
                    style.symbolFill = new _CssColorOption { color = marker.Name };
                    style.symbolStroke = new _CssColorOption { color = marker.Format };
                    style.symbolSize = marker.Value;
                    string markerDashArray = GetDashArray(series.MarkerFormat.Line);
                    if (!string.IsNullOrEmpty(markerDashArray))
                    {
                        style.symbolStrokeDasharray = markerDashArray;
                    }
                    if (marker.Weight > 0)
                    {
                        style.symbolStrokeWidth = ScaleStrokeWidth(marker.Weight, tmpToSVGScaleEx);
                    }
                    // GetMarkerShapeName returns null for unlisted styles, and in that case
                    // symbolShape is left unset.
                    if (marker.Unit != null)
                    {
                        style.symbolShape = marker.Unit;
                    }
                }
                else if (!ChartTypeHelper.IsBubbleType(series.ChartType))
                {
                    style.symbols = false;
                }
                // The fill comes from the series format, except that radar charts with markers use
                // the marker fill colour text instead.
                IColorOption fillColor = CreateFillColor(series.ChartFormat.Fill, false, true, false, true);
                if (typeOptions.IsRadarMarkers)
                {
                    fillColor = new _CssColorOption { color = series.GetMarkerFillColorText(false, true, false) };
                }
                // The chart kind decides where the fill goes. Radar uses it only when filled or
                // showing markers, Bar and Area use it as the series fill, and Scatter puts it on
                // symbols for bubbles and on the fill otherwise. Any other kind, such as Line,
                // gets no fill.
                if (fillColor != null)
                {
                    if (typeOptions.ChartKind == "Radar")
                    {
                        if (typeOptions.IsRadarFilled || typeOptions.IsRadarMarkers)
                        {
                            style.fill = fillColor;
                        }
                    }
                    else if (typeOptions.ChartKind == "Bar" || typeOptions.ChartKind == "Area")
                    {
                        style.fill = fillColor;
                    }
                    else if (typeOptions.ChartKind == "Scatter")
                    {
                        if (typeOptions.IsBubble)
                        {
                            style.symbolFill = fillColor;
                        }
                        else
                        {
                            style.fill = fillColor;
                        }
                    }
                }
                // The line style's Caption holds the dash array. It goes on the symbol outline for
                // bubble types and on the series stroke otherwise.
                if (lineStyle != null && !string.IsNullOrEmpty(lineStyle.Caption))
                {
                    if (ChartTypeHelper.IsBubbleType(series.ChartType))
                    {
                        style.symbolStrokeDasharray = lineStyle.Caption;
                    }
                    else
                    {
                        style.strokeDasharray = lineStyle.Caption;
                    }
                }
                // The key may carry trailing spaces added by MakeUniqueName. The same padded key
                // is stored in seriesKeys, so later lookups must use it as it stands.
                style.key = (DataValueType)GetSeriesName(series, nameCounts);
                style.valueField = valueField;
                styles.Add(style);
                seriesKeys.Add(new StringPair { Key = (string)style.key, Value = style.valueField });
            }
            return styles;
        }

        /// <summary>
        /// Maps a dash style to an SVG stroke-dasharray string of alternating dash and gap lengths.
        /// SquareDot and RoundDot share one pattern. Solid and any unlisted style return null,
        /// which callers treat as no dash through their IsNullOrEmpty checks.
        /// </summary>
        private string GetDashArray(ILineFormat lineFormat)
        {
            string dashArray = null;
            switch (lineFormat.DashStyle)
            {
                case LineDashStyle.SquareDot:
                case LineDashStyle.RoundDot:
                    dashArray = "1,3";
                    break;
                case LineDashStyle.Dash:
                    dashArray = "4,3";
                    break;
                case LineDashStyle.DashDot:
                    dashArray = "4,3,1,3";
                    break;
                case LineDashStyle.DashDotDot:
                    dashArray = "4,3,1,3,1,3";
                    break;
                case LineDashStyle.LongDash:
                    dashArray = "8,3";
                    break;
                case LineDashStyle.LongDashDot:
                    dashArray = "8,3,1,3";
                    break;
                case LineDashStyle.LongDashDotDot:
                    dashArray = "8,3,1,3,1,3";
                    break;
                case LineDashStyle.SysDash:
                    dashArray = "3,1";
                    break;
                case LineDashStyle.SysDot:
                    dashArray = "1,1";
                    break;
                case LineDashStyle.SysDashDot:
                    dashArray = "3,1,1,1";
                    break;
                case LineDashStyle.Solid:
                    break;
            }
            return dashArray;
        }

        /// <summary>
        /// A null or empty name is replaced by one built from the series' 1-based position in its
        /// chart group. A circular type at index 2 gets "3" and other types get "Series3".
        /// Generated names skip MakeUniqueName; given names are made unique only when nameCounts is
        /// supplied.
        /// </summary>
        private string GetSeriesName(ChartSeries series, Dictionary<string, int> nameCounts)
        {
            string name = series.SeriesName;
            if (string.IsNullOrEmpty(name))
            {
                // The flag is set only for an empty string, not for a null name.
                if (name == "")
                {
                    hasEmptySeriesName = true;
                }
                int index = series.ChartGroup.IndexOfSeries(series);
                if (ChartTypeHelper.IsCircularType(series.ChartType))
                {
                    name = (index + 1).ToString();
                }
                else
                {
                    name = "Series" + (index + 1).ToString();
                }
            }
            else if (nameCounts != null)
            {
                name = MakeUniqueName(nameCounts, name);
            }
            return name;
        }

        /// <summary>
        /// The first occurrence of a name is returned unchanged and recorded with count 1. Each
        /// later occurrence gets one trailing space per earlier occurrence: "Sales", "Sales ",
        /// "Sales  ". Counts are keyed by the original name, so the dictionary has to persist
        /// across every series that should be compared.
        /// </summary>
        private string MakeUniqueName(Dictionary<string, int> nameCounts, string name)
        {
            string result = name;
            int count = 0;
            // When the name is absent, TryGetValue leaves count at 0, which takes the else branch.
            nameCounts.TryGetValue(name, out count);
            if (count > 0)
            {
                for (int i = 0; i < count; i++)
                {
                    result += " ";
                }
                nameCounts[name]++;
            }
            else
            {
                nameCounts[name] = 1;
            }
            return result;
        }

        /// <summary>
        /// Circular types read the first data point's format instead of the series format, so they
        /// need DataPoints to contain at least one element.
        /// </summary>
        private ColorStop GetSeriesStyle(ChartSeries series, bool checkAuto, bool hasTransparent)
        {
            if (ChartTypeHelper.IsCircularType(series.ChartType))
            {
                return BuildLineOptions(series.DataPoints[0].Format, checkAuto, hasTransparent, false);
            }
            return BuildLineOptions(series.ChartFormat, checkAuto, hasTransparent, false);
        }

        /// <summary>
        /// Returns null when the resolved marker style is None. Otherwise the SeriesInfo fields are
        /// filled as Name for the fill CSS colour, Format for the line CSS colour, Value for the
        /// size, Unit for the shape name and Weight for the outline width.
        /// </summary>
        private SeriesInfo GetMarkerInfo(ChartSeries series, bool checkAuto)
        {
            if (series.ResolveMarkerStyle() != MarkerStyle.None)
            {
                IChartFormat markerFormat = series.MarkerFormat;
                SeriesInfo info = new SeriesInfo();
                info.Name = ChartTypeHelper.ToCssColor(markerFormat.Fill.Color, checkAuto, true, false);
                info.Format = ChartTypeHelper.ToCssColor(markerFormat.Line.Color, checkAuto, true, false);
                info.Value = series.MarkerSize;
                info.Unit = GetMarkerShapeName(series.ResolveMarkerStyle());
                // A positive line weight is kept. Otherwise 0.75 is used, except when the fill is
                // "transparent" and the line is not; in that case Weight is left unassigned here.
                // CreateSeriesStyles applies Weight only when it is greater than 0.
                if (markerFormat.Line.Weight > 0)
                {
                    info.Weight = markerFormat.Line.Weight;
                }
                else if (info.Name != "transparent" || info.Format == "transparent")
                {
                    info.Weight = 0.75;
                }
                return info;
            }
            return null;
        }

        /// <summary>
        /// Automatic, Picture and Circle all become "Dot", the spreadsheet Dot style becomes
        /// "ShortDash" and Square becomes "Box". Unlisted values return null.
        /// </summary>
        private string GetMarkerShapeName(MarkerStyle markerStyle)
        {
            switch (markerStyle)
            {
                case MarkerStyle.Automatic:
                    return "Dot";
                case MarkerStyle.None:
                    return "None";
                case MarkerStyle.X:
                    return "X";
                case MarkerStyle.Picture:
                    return "Dot";
                case MarkerStyle.Dot:
                    return "ShortDash";
                case MarkerStyle.Dash:
                    return "Dash";
                case MarkerStyle.Square:
                    return "Box";
                case MarkerStyle.Diamond:
                    return "Diamond";
                case MarkerStyle.Triangle:
                    return "Triangle";
                case MarkerStyle.Star:
                    return "Star";
                case MarkerStyle.Circle:
                    return "Dot";
                case MarkerStyle.Plus:
                    return "Plus";
                default:
                    return null;
            }
        }

        private double GetBubbleScale(ChartSeries series)
        {
            // Without split settings the scale is reported as 0.
            if (series.SplitSettings == null)
            {
                return 0;
            }
            return series.SplitSettings.BubbleScale;
        }

        /// <summary>
        /// Unlike GetSeriesName, this applies no uniqueness. The circular fallback is always "1",
        /// and other series number from SeriesIndex rather than from their position in the chart
        /// group. The result is used as the rule key in both rule builders.
        /// </summary>
        private string GetSeriesDisplayName(ChartSeries series, bool isCircular)
        {
            string name = series.SeriesName;
            if (string.IsNullOrEmpty(name))
            {
                if (isCircular)
                {
                    name = "1";
                }
                else
                {
                    name = "Series" + (series.SeriesIndex + 1).ToString();
                }
            }
            return name;
        }

        /// <summary>
        /// Collects the display names of series that vary colours and are not area types. If there
        /// are any, it returns a rule that sets lineAspect to "Spline" on the Group element for
        /// those series; otherwise it returns null.
        /// </summary>
        private IRuleOption CreateGroupRule(List<ChartSeries> seriesList)
        {
            List<IRuleActionPropertyOption> properties = new List<IRuleActionPropertyOption>();
            List<string> seriesNames = new List<string>();
            string targetElement = "Group";
            foreach (ChartSeries series in seriesList)
            {
                if (series.VaryColors && !ChartTypeHelper.IsAreaType(series.ChartType))
                {
                    seriesNames.Add(GetSeriesDisplayName(series, false));
                }
            }
            if (seriesNames.Count > 0)
            {
                _RuleOption rule = CreateGroupRule2(seriesNames);
                properties.Add(new _RuleActionPropertyOption { name = "lineAspect", value = "Spline" });
                rule.actions.Add(new _RuleActionOption { targetElement = targetElement, properties = properties });
                return rule;
            }
            return null;
        }

        /// <summary>
        /// 创建数据标签的规则
        /// </summary>
        /// <param name="labelDisplay">是否显示数据标签</param>
        /// <param name="datalabelDisplayInfo">保存数据标签的信息来自Datalabel</param>
        /// <param name="tmpToSVGScaleEx">缩放比例</param>
        /// <returns></returns>
        private IRuleOption CreateDataPointRule(bool labelDisplay, SeriesDataLabels datalabelDisplayInfo, string xField,
            string yField, string templateValue, ChartTypeOptions typeOptions, double tmpToSVGScaleEx, int labelIndex)
        {

            // Labels count as displayed only when labelDisplay is true and at least one Show flag
            // is set. Otherwise the else branch returns a rule that sets the template to an empty
            // string.
            var bLabelDisplay = (labelDisplay && (datalabelDisplayInfo.ShowBubbleSize || datalabelDisplayInfo.ShowCategoryName || datalabelDisplayInfo.ShowDataLabelsRange || datalabelDisplayInfo.ShowLeaderLines || datalabelDisplayInfo.ShowLegendKey || datalabelDisplayInfo.ShowPercentage || datalabelDisplayInfo.ShowSeriesName || datalabelDisplayInfo.ShowValue));
            var targetElement = "DataPoint";//全体规则
            bool bIsCircular = ChartTypeHelper.IsCircularType(datalabelDisplayInfo.Chart.ChartType);
            // TreeMap and Sunburst are handled as hierarchies: the template is not applied, and
            // the rule is built with the hierarchy flag.
            bool bIsHierarchy = typeOptions.ChartKind == "TreeMap" || typeOptions.ChartKind == "Sunburst";
            // The series display name is both the rule's target key and the value field passed to
            // the label template.
            string valueField = GetSeriesDisplayName(datalabelDisplayInfo.Chart, bIsCircular);
            List<IRuleActionPropertyOption> listProAction = new List<IRuleActionPropertyOption>();

            if (bLabelDisplay)
            {
                //text.textStyle.position 
                TextPosition lPosThanBetterValue = TextPosition.Auto;
                // Maps the spreadsheet label position to the engine's four positions. InsideEnd
                // and InsideBase both map to Inside. A position value of 0 maps to Center, like
                // Left. Positions not listed stay Auto.
                if (datalabelDisplayInfo.Position == DataLabelPosition.Above || datalabelDisplayInfo.Position == DataLabelPosition.OutsideEnd)
                {
                    lPosThanBetterValue = TextPosition.Outside;
                }
                else if (datalabelDisplayInfo.Position == DataLabelPosition.Below || datalabelDisplayInfo.Position == DataLabelPosition.InsideBase || datalabelDisplayInfo.Position == DataLabelPosition.InsideEnd)
                {
                    lPosThanBetterValue = TextPosition.Inside;
                }
                else if (datalabelDisplayInfo.Position == DataLabelPosition.BestFit)
                {
                    lPosThanBetterValue = TextPosition.Auto;
                }
                else if (datalabelDisplayInfo.Position == DataLabelPosition.Center || datalabelDisplayInfo.Position == DataLabelPosition.Left || datalabelDisplayInfo.Position == 0)
                {
                    lPosThanBetterValue = TextPosition.Center;
                }
                // The chosen position is stored as the enum member's name string.
                listProAction.Add(new _RuleActionPropertyOption { name = "text.position", value = lPosThanBetterValue.ToString() });

                //textstyle
                var data33 = BuildLineOptions(datalabelDisplayInfo.ChartFormat, false, true, false);
                // The label border is added only when BuildLineOptions returns a result. The width
                // is scaled when positive and is 1 otherwise. The same width property object is
                // also added to the class-level ruleActionProperties list, as the font-size object
                // is below, so both lists share those instances.
                if (data33 != null)
                {
                    var wbt = ToCssColor(datalabelDisplayInfo.ChartFormat.Line.Color, false, true, false);
                    listProAction.Add(new _RuleActionPropertyOption { name = "text.style.stroke", value = wbt });
                    var timw = new _RuleActionPropertyOption { name = "text.style.strokeWidth", value = data33.StartValue > 0 ? ScaleStrokeWidth(data33.StartValue, tmpToSVGScaleEx) : 1 };
                    listProAction.Add(timw);
                    ruleActionProperties.Add(timw);
                    listProAction.Add(new _RuleActionPropertyOption { name = "text.style.strokeDasharray", value = data33.Caption });//不带倍数关系
                }
                // Guards against a missing format or fill before the background colour is built;
                // CreateFillColor then receives null.
                var fillValue = datalabelDisplayInfo.ChartFormat != null && datalabelDisplayInfo.ChartFormat.Fill != null ? datalabelDisplayInfo.ChartFormat.Fill : null;
                IColorOption backColor = CreateFillColor(fillValue, false, true, false, false);//背景fill信息
                IFontFormat fontvalue_12 = datalabelDisplayInfo.Font;//字体信息
                var back_text_Color = ChartTypeHelper.ToCssColor(fontvalue_12.Color, false, true, false);
                string back_text_FontFamilyName = fontvalue_12?.Name;
                double back_text_FontSize = fontvalue_12?.Size ?? 0;
                bool back_text_FontBold = fontvalue_12?.Bold ?? false;
                bool back_text_FontItalic = fontvalue_12?.Italic ?? false;
                //背景颜色
                if (backColor != null)
                {
                    listProAction.Add(new _RuleActionPropertyOption { name = "text.style.fill", value = ToCssColor(backColor) });
                }
                //字体颜色
                if (!string.IsNullOrEmpty(back_text_Color))
                {
                    listProAction.Add(new _RuleActionPropertyOption { name = "text.textStyle.color", value = back_text_Color });
                }
                //字体类型
                if (back_text_FontFamilyName != null && back_text_FontFamilyName != "")
                {
                    listProAction.Add(new _RuleActionPropertyOption { name = "text.textStyle.fontFamily", value = back_text_FontFamilyName });
                }
                //字体大小
                string back_text_FontSizeValue = "";
                // A positive font size is multiplied by the scale; otherwise 10 is used. Invariant
                // culture keeps the decimal point as '.': size 11 at scale 1.5 gives "16.5".
                if (back_text_FontSize > 0)
                {
                    back_text_FontSizeValue = (back_text_FontSize * tmpToSVGScaleEx).ToString(System.Globalization.CultureInfo.InvariantCulture);
                }
                else
                {
                    back_text_FontSizeValue = (10 * tmpToSVGScaleEx).ToString(System.Globalization.CultureInfo.InvariantCulture);
                }

                //字体粗体
                if (back_text_FontBold)
                {
                    listProAction.Add(new _RuleActionPropertyOption { name = "text.textStyle.fontWeight", value = "Bold" });
                }
                //字体斜体
                if (back_text_FontItalic)
                {
                    listProAction.Add(new _RuleActionPropertyOption { name = "text.textStyle.fontStyle", value = GrapeCity.DataVisualization.Chart.FontStyle.Italic });
                }
                //fontsize
                {
                    // The font size is always added, unlike the other font properties, which are
                    // added only when set.
                    var tippso = new _RuleActionPropertyOption { name = "text.textStyle.fontSize", value = back_text_FontSizeValue };
                    listProAction.Add(tippso);
                    ruleActionProperties.Add(tippso);
                }
                //替换处理template
                string dggTemplate = BuildLabelTemplate(datalabelDisplayInfo, valueField, templateValue, xField, yField, typeOptions, labelIndex);
                if (bIsHierarchy)
                {
                    if (!datalabelDisplayInfo.ShowCategoryName)
                    {
                        listProAction.Add(new _RuleActionPropertyOption { name = "text.textStyle.color", value = "transparent" });
                        listProAction.Add(new _RuleActionPropertyOption { name = "text.style.fill", value = "transparent" });
                    }
                }
                else
                {
                    if (!string.IsNullOrEmpty(dggTemplate))
                        listProAction.Add(new _RuleActionPropertyOption { name = "text.template", value = dggTemplate });
                }
                //规则的作用对象 seriesKey and 保存规则
                if (listProAction.Count > 0)
                {
                    // CreateRuleOption scopes the DataPoint rule to this series' display name,
                    // using the circular and hierarchy flags.
                    var ruleValue = CreateRuleOption(targetElement, valueField, bIsCircular, bIsHierarchy);
                    ruleValue.actions.Add(new _RuleActionOption { targetElement = targetElement, properties = listProAction });
                    return ruleValue;
                }
                else
                {
                    return null;
                }
            }
            else
            {
                // When labels are not shown, the rule still targets the same data points but
                // carries an empty text template.
                var ruleValue = CreateRuleOption(targetElement, valueField, bIsCircular, bIsHierarchy);
                listProAction.Add(new _RuleActionPropertyOption { name = "text.template", value = "" });
                ruleValue.actions.Add(new _RuleActionOption { targetElement = targetElement, properties = listProAction });
                return ruleValue;
            }

        }
    }
}
