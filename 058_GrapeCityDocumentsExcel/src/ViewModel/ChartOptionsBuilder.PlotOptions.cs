/*
 * Turns a chart model's series, groups, error bars, trendlines and series lines into plot options
 * for the data-visualization option model. CreatePlotOptions walks the series entries and calls
 * CreatePlotOption once per entry. That call fills the plot's type, data field and encodings, then
 * hands off to CreatePlotConfig. CreatePlotConfig builds the per-plot config: rules, polar or
 * radar axis modes, stock up/down styles, series styles, null handling, overlays and bar grouping.
 * The series-style pairs that CreateSeriesStyles writes into a local list are read back later for
 * error-bar and trendline detail keys and for bar groups, so the style step must run before the
 * overlay and bar steps.
 */
using GrapeCity.DataVisualization.Options;
using ErrorBarErrorType = GrapeCity.DataVisualization.Options.ErrorBarErrorType; // two imported namespaces hold this name: the overlay option's, which ToErrorBarErrorType returns
using GrapeCity.Documents.Excel.Drawing;
using System;
using System.Collections.Generic;
using AxisGroup = GrapeCity.Documents.Excel.Drawing.AxisGroup;
using ChartType = GrapeCity.Documents.Excel.Drawing.ChartType;
using ErrorBarDirection = GrapeCity.DataVisualization.Options.ErrorBarDirection;

namespace GrapeCity.Documents.Excel.ViewModel
{
    internal partial class ChartOptionsBuilder
    {
        #region chart helpers
        /// <summary>
        /// Returns (display labels, unique keys) with one slot per category. Duplicate labels are
        /// made unique by appending spaces, e.g. ["A","B","A","A"] gives keys ["A","B","A ","A  "]
        /// while labels stay ["A","B","A","A"]. Counting uses the normalized value, so 2.0 and 2
        /// count as the same label. DateTime entries, and every entry when keepValues is true, are
        /// left null in both arrays. A null first entry is replaced by "" in the caller's array.
        /// </summary>
        private Tuple<object[], object[]> BuildCategoryLabels(object[] categories, bool keepValues)
        {
            // Handle duplicate category names - Issue # 759642
            Dictionary<object, int> cnt = new Dictionary<object, int>();
            object[] values2 = new object[categories.Length];
            object[] newCat = new object[categories.Length];
            // The first category is seeded into the counter before the loop, so a later equal
            // value gets one space even when the first slot itself is skipped for being a
            // DateTime.
            if (categories[0] == null) categories[0] = "";
            cnt.Add(NormalizeValue(categories[0]), 1);
            if (!((categories[0] is DateTime) || keepValues))
            {
                values2[0] = this.NormalizeValue(categories[0])?.ToString() ?? "";
                newCat[0] = values2[0]?.ToString() ?? "";
            }
            for (int i = 1; i < categories.Length; i++)
            {
                if (!((categories[i] is DateTime) || keepValues))
                {
                    if (categories[i] == null) categories[i] = "";
                    object val = this.NormalizeValue(categories[i]);
                    int count = 0;
                    cnt.TryGetValue(val, out count);
                    string cat2 = "";
                    if (count > 0)
                    {
                        // count is how many times this value has been seen so far, so the nth
                        // repeat gets n spaces.
                        cat2 = new string(' ', count);
                        cnt[val]++;
                    }
                    else
                    {
                        cnt.Add(val, 1);
                    }
                    values2[i] = val == null ? cat2 : val.ToString() + cat2;
                    newCat[i] = val?.ToString() ?? "";
                }
            }
            return new Tuple<object[], object[]>(newCat, values2);
        }

        /// <summary>
        /// Collapses whole-number doubles to int so that 3.0 prints as "3" and matches an int 3 as
        /// a dictionary key; 2.5 stays 2.5. The test compares against Math.Floor, so -2.0 also
        /// becomes -2. Calc errors become their display text and any other value passes through
        /// unchanged.
        /// </summary>
        private object NormalizeValue(object value)
        {
            if (value is double)
            {
                var v = (double)value;
                var eps = 0.0000000001;
                // A fractional part below 1e-10 counts as zero, which absorbs tiny floating-point
                // residue such as 4.00000000000001.
                if (v - Math.Floor(v) < eps)
                {
                    return (int)v;
                }
                return v;
            }
            if (value is CalcError)
            {
                return CalcErrorHelpers.ToDisplayText((CalcError)value);
            }
            return value;
        }

        /// <summary>
        /// Returns the X values of the first series on the given axis group whose X values are not
        /// empty, or null when no such series exists.
        /// </summary>
        private object[] FindAxisGroupValues(List<ChartSeries> seriesList, AxisGroup axisGroup)
        {
            foreach (ChartSeries item in seriesList)
            {
                if ((item.AxisGroup == axisGroup) && !item.HasEmptyXValues())
                {
                    return item.XValues;
                }
            }
            return null;
        }

        /// <summary>
        /// Maps a raw cell value to something the chart can plot. The checks run in order: a double
        /// flagged as a date serial becomes a DateTime and is returned as is, so it is not
        /// formatted by the DateTime branch below. A DateTime becomes either text in the form
        /// yyyy-mm-dd or its OLE Automation date number. A calc error becomes its display text.
        /// Anything else is returned unchanged.
        /// </summary>
        object ConvertCellValue(object value, bool formatDates, DrawingContext context, bool isDateSerial)
        {
            if (isDateSerial && value is double)
            {
                return DateSerial.SerialToDateTime((double)value);
            }
            if (value is DateTime)
            {
                if (formatDates)
                {
                    // Formatting goes through the workbook's format info for the "yyyy-mm-dd"
                    // pattern, applied to the OLE Automation date number of the value.
                    return ((Worksheet3)context).Workbook2.GetFontMetrics("yyyy-mm-dd").GetSectionInfo().FormatWithFlagText(((DateTime)value).ToOADate(), false);
                }
                return ((DateTime)value).ToOADate();
            }
            if (value is CalcError)
            {
                return CalcErrorHelpers.ToDisplayText((CalcError)value);
            }
            if (value is double && double.IsNaN((double)value))
            {
                return double.NaN;
            }
            return value;
        }

        /// <summary>
        /// Returns the model's own series list, not a copy, so the pie and funnel trimming below
        /// changes chartModel.SeriesCollection for every later reader.
        /// </summary>
        private List<ChartSeries> GetChartSeries(ChartShape shape)
        {
            List<ChartSeries> e1 = chartModel.SeriesCollection.SeriesItems;
            // Remove multiple series from pies and funnels, as we show only first series.
            if (ChartTypeHelper.IsPieType(chartModel.ChartKind) || ChartTypeHelper.IsFunnel(chartModel.ChartKind))
            {
                if (e1.Count > 0)
                {
                    // The first series that is not deleted is kept; if every series is deleted,
                    // the first one is kept anyway so one series always remains.
                    ChartSeries se = this.FirstNotDeleted(e1);
                    if (se == null)
                    {
                        se = e1[0];
                    }
                    e1.Clear();
                    e1.Add(se);
                }
            }

            return e1;
        }

        /// <summary>
        /// Builds one plot per series entry, in entry order, named plot1, plot2 and so on. Each
        /// entry's name must be a key in data.Item2; the first series in that list decides the axis
        /// id and axis group. Plot names are appended to axisNames for the primary axis group and
        /// to barValueNames otherwise, so both output lists are filled as a side effect.
        /// </summary>
        private List<IPlotOption> CreatePlotOptions(Tuple<List<SeriesEntry>, Dictionary<string, List<ChartSeries>>> data, ChartType chartType,
            List<string> axisNames, List<string> barValueNames, double iFontSz, DisplayBlanksAs blanksAs, bool plotNaNs)
        {
            var e1 = new List<IPlotOption>();
            var allSeries = data.Item2;
            var encs = data.Item1;
            for (int i = 0; i < encs.Count; i++)
            {
                // A fresh category counter is made for each plot, so the category indexes in
                // CreateSeriesStyles are not shared between plots.
                var cats = new Dictionary<string, int>();
                var r = encs[i].SeriesName;
                var v = encs[i].Options;
                var vp = allSeries[r];

                var enc = vp[0];
                // The value field is "value" + series name, e.g. "valueSales"; CreatePlotOption
                // strips the five-letter prefix again to get the data field "Sales".
                var plot = this.CreatePlotOption(v, chartType, "plot" + (i + 1).ToString(), encs[i].Series, vp, GetAxisId(enc), "value" + r, "color" + r,
                    iFontSz, cats, blanksAs, plotNaNs);

                e1.Add(plot);
                if (enc.AxisGroup == AxisGroup.Primary)
                {
                    axisNames.Add(plot.name);
                }
                else
                {
                    barValueNames.Add(plot.name);
                }
            }

            return e1;
        }

        /// <summary>
        /// Stock plots get no data field. Sunburst is drawn with the Bar plot type, and radar as
        /// Area when filled or Line otherwise. Every other kind passes its ChartKind through as the
        /// plot type name.
        /// </summary>
        private IPlotOption CreatePlotOption(ChartTypeOptions typeOptions, ChartType chartType, string name, ChartGroup group, List<ChartSeries> series, string axisId, string valueField, string colorField,
            double fontSize, Dictionary<string, int> categories, DisplayBlanksAs blanksAs, bool plotNaNs)
        {
            var plot = new _PlotOption();
            if (!ChartTypeHelper.IsStockType(chartType))
            {
                plot.data = valueField.Substring(5);
            }
            plot.name = name;
            if (typeOptions.ChartKind == "Sunburst")
            {
                plot.type = "Bar";
            }
            else if (typeOptions.ChartKind == "Radar")
            {
                plot.type = typeOptions.IsRadarFilled ? "Area" : "Line";
            }
            else
            {
                plot.type = typeOptions.ChartKind;
            }
            plot.encodings = this.CreatePlotEncodings(typeOptions, chartType, valueField, colorField, series, axisId);
            plot.config = CreatePlotConfig(name, typeOptions, chartType, group, series, axisId, valueField, colorField, fontSize, categories, blanksAs, plotNaNs);
            return plot;
        }

        /// <summary>
        /// Builds the config for one plot. series must hold at least one item, because series[0] is
        /// read first and drives the marker, pie, scatter, stock and circular checks. The style
        /// list starts empty and is filled only by CreateSeriesStyles in the final styling branch.
        /// When it stays empty, error bars and trendlines get a null style key and no bar groups
        /// are made.
        /// </summary>
        private IPlotConfigOption CreatePlotConfig(string name, ChartTypeOptions typeOptions, ChartType chartType, ChartGroup group, List<ChartSeries> series, string axisId, string valueField, string colorField,
            double fontSize, Dictionary<string, int> categories, DisplayBlanksAs blanksAs, bool plotNaNs)
        {
            var s0 = series[0];
            var pc = new _PlotConfigOption();
            var style = new List<StringPair>();
            if (!typeOptions.IsPieBased && !typeOptions.HasMarkers && !ChartTypeHelper.IsScatterType(s0.ChartType))
            {
                // Clipping to the axes is used only for plot types without markers, pies or scatter,
                // presumably so that markers drawn at the plot edge are not cut off.
                pc.clippingMode = ClippingMode.Axis;
            }
            IRuleOption encR = null;
            if (chartType != ChartType.Treemap && chartType != ChartType.Sunburst)
            {
                // Every plot except treemap and sunburst gets one text option with an empty
                // template.
                var e2 = new List<IPlotConfigTextOption>();
                IPlotConfigTextOption ct = new _PlotConfigTextOption() { template = "" };
                e2.Add(ct);
                pc.text = e2;
            }
            if (series.Count > 0)
            {
                encR = this.CreateGroupRule(series);
                pc.rules.Add(encR);
            }

            // Line smoothing is applied only to non-area plots and only when no group rule was
            // created.
            if (typeOptions.ChartKind != "Area" && encR == null)
            {
                pc.lineAspect = typeOptions.LineSmoothing;
            }
            foreach (var v in series)
            {
                // Data-label rules are built only when DataLabels exists and is not switched off
                // (HasFormat reads isCustomized: the loaded delete flag, or no labels at creation).
                if (v.DataLabels != null && !v.DataLabels.HasFormat)
                {
                    var rule = this.CreateDataPointRule(v.HasDataLabels, v.DataLabels, axisId, valueField, colorField, typeOptions, fontSize, v.GetCategoryCount());
                    if (rule != null)
                    {
                        pc.rules.Add(rule);
                    }
                }
            }
            // Per-point rules come after all series-level label rules, so they are added later in
            // pc.rules.
            foreach (var v in series)
            {
                foreach (var item in v.DataPoints)
                {
                    var rule = this.CreateDataPointRule(item, v.SeriesName, typeOptions, fontSize);
                    if (rule != null)
                    {
                        pc.rules.Add(rule);
                    }
                }
            }
            // Parameters from chart group.
            if (typeOptions.IsHorizontal) { pc.swapAxes = true; }
            if (typeOptions.HasMarkers) { pc.symbols = true; }
            // Pie-based plots draw on a polar axis through the full circle. The doughnut hole size
            // is a percentage, so 50 becomes an inner radius of 0.5.
            if (typeOptions.IsPieBased)
            {
                pc.axisMode = AxisMode.Polar;
                pc.startAngle = this.GetBubbleScale(s0);
                if (typeOptions.IsDoughnut) { pc.innerRadius = s0.SplitSettings.DoughnutHoleSize / 100.0; }
                pc.sweep = 360.0;
            }
            // Radar plots connect across missing values. The showNaNs step further down can still
            // overwrite this when plotNaNs is true.
            if (typeOptions.IsRadar)
            {
                pc.axisMode = AxisMode.Radar;
                pc.startAngle = this.GetBubbleScale(s0);
                pc.showNaNs = ShowNulls.Connected;
            }
            if (ChartTypeHelper.IsBubbleType(chartType))
            {
                pc.style.symbolSize = 10;
            }
            // Stock plots use style for one bar direction and altStyle for the other. A Mode of -1
            // leaves altStyle empty with no fills or strokes set.
            if (ChartTypeHelper.IsStockType(chartType))
            {
                pc.altStyle = new _DataPointStyleOption();
                if (typeOptions.Mode != -1)
                {
                    // Bar colors come from the primary-axis group for StockHLC and StockOHLC and
                    // from the secondary-axis group for every other stock type.
                    ChartGroup stockGroup = chartModel.GetChartGroup(chartType, chartType == ChartType.StockHLC || chartType == ChartType.StockOHLC ?
                        AxisGroup.Primary : AxisGroup.Secondary);
                    var negFill = stockGroup.DownBars != null ? ChartTypeHelper.ToCssColor(((ChartNodeBase)stockGroup.DownBars).Extension.Fill.Color, false, true, false) : "transparent";
                    var posFill = stockGroup.UpBars != null ? ChartTypeHelper.ToCssColor(((ChartNodeBase)stockGroup.UpBars).Extension.Fill.Color, false, true, false) : "transparent";
                    var lineColor = "transparent";
                    double lineWidth = 0.0;
                    // For these two kinds the stroke comes from the group's high-low lines. For
                    // the others it comes from the first series' own line, which counts only when
                    // it has a color type other than None and a positive weight.
                    if (typeOptions.ChartKind == "HighLowOpenClose" || typeOptions.ChartKind == "Candlestick")
                    {
                        lineColor = stockGroup.HasHiLoLines ? ChartTypeHelper.ToCssColor(stockGroup.HiLoLines.Extension.Line.Color, false, true, false) : "transparent";
                        lineWidth = stockGroup.HasHiLoLines ? stockGroup.HiLoLines.Extension.Line.Weight : 0;
                    }
                    else
                    {
                        var ln = (s0.ChartFormat != null && s0.ChartFormat.Line != null && s0.ChartFormat.Line.Color.ColorType != GrapeCity.Documents.Excel.Drawing.SolidColorType.None && s0.ChartFormat.Line.Weight > 0);
                        lineColor = ln ? ChartTypeHelper.ToCssColor(s0.ChartFormat.Line.Color, false, true, false) : "transparent";
                        lineWidth = ln ? s0.ChartFormat.Line.Weight : 0;
                    }
                    // A visible color with no width would draw nothing, so it gets 0.75 instead.
                    if (!lineColor.Equals("transparent") && lineWidth <= 0)
                    {
                        lineWidth = 0.75;  // A default line width
                    }

                    // Only Mode 0 sets the bar fills, with down bars in style and up bars in
                    // altStyle. Mode 1 and any other mode keep the fills unset but still get the
                    // stroke below.
                    if (typeOptions.Mode != 1)
                    {
                        if (typeOptions.Mode == 0)
                        {
                            pc.style.fill = new _CssColorOption() { color = negFill };
                            pc.altStyle.fill = new _CssColorOption() { color = posFill };
                        }
                    }
                    pc.style.stroke = new _CssColorOption() { color = lineColor };
                    pc.style.strokeWidth = new _StrokeWidthOption()
                    {
                        top = lineWidth,
                        bottom = lineWidth,
                        left = lineWidth,
                        right = lineWidth
                    };
                    // altStyle shares the same stroke and stroke-width objects as style, so a
                    // later change to one shows in both.
                    pc.altStyle.stroke = pc.style.stroke;
                    pc.altStyle.strokeWidth = pc.style.strokeWidth;
                }
            }
            else if (ChartTypeHelper.IsCircularType(s0.ChartType) || ChartTypeHelper.IsHierarchical(s0.ChartType))
            {
                if (pc.style == null)
                {
                    pc.style = new _DataPointStyleOption();
                }
                // The returned color stop carries the border width in StartValue, the fill in
                // Color and the dash pattern in Caption. A missing stop means width 0 and no fill.
                ColorStop f1 = this.GetSeriesStyle(s0, false, true);
                double bw = f1?.StartValue ?? 0;
                IColorOption fill = f1?.Color;
                var sw = new _StrokeWidthOption();
                if (bw > 0)
                {
                    // The same scaled width is used on all four sides; with a width of 0 or less
                    // no stroke width is set.
                    sw.top = sw.bottom = sw.left = sw.right = ScaleStrokeWidth(bw, fontSize);
                    pc.style.strokeWidth = sw;
                }
                if (fill != null)
                {
                    if (!ChartTypeHelper.IsLineType(s0.ChartType))
                    {
                        // Scatter and radar convert the series line color with the static helper
                        // and other types use this builder's ToCssColor. Circular types then
                        // replace the result with the first data point's line color.
                        var cc = ChartTypeHelper.IsScatterType(s0.ChartType) || ChartTypeHelper.IsRadarType(s0.ChartType) ? ChartTypeHelper.ToCssColor(s0.ChartFormat.Line.Color, false, true, false) : this.ToCssColor(s0.ChartFormat.Line.Color, false, true, false);
                        if (ChartTypeHelper.IsCircularType(s0.ChartType))
                            cc = this.ToCssColor(s0.DataPoints[0].Format2.Line.Color, false, true, false);
                        pc.style.stroke = new _CssColorOption() { color = cc };
                    }
                    pc.style.strokeDasharray = f1.Caption;
                }
            }
            else
            {
                // Only this branch fills the style list, with one key/value pair per series style.
                // The overlay loop and CreateBarGroups read these pairs; the styles are also added
                // to the builder-wide options list.
                var styles = this.CreateSeriesStyles(series, valueField, categories, fontSize, typeOptions, style);
                pc.seriesStyles = styles;
                options.AddRange(styles);
            }
            // Sunburst uses a polar axis with a 0.3 inner radius. The start angle of -π/2 is a
            // quarter turn back from zero.
            if (chartType == ChartType.Sunburst)
            {
                pc.axisMode = AxisMode.Polar;
                pc.startAngle = -Math.PI / 2;
                pc.innerRadius = 0.3;
            }
            // Any blanks setting other than these three leaves showNulls unchanged.
            switch (blanksAs)
            {
                case DisplayBlanksAs.Interpolated:
                    pc.showNulls = ShowNulls.Connected;
                    break;
                case DisplayBlanksAs.NotPlotted:
                    pc.showNulls = ShowNulls.Gaps;
                    break;
                case DisplayBlanksAs.Zero:
                    pc.showNulls = ShowNulls.Zero;
                    break;
            }
            // NaN handling follows the blanks setting only when plotNaNs is set, for area types,
            // or for the two HLC/OHLC stock types.
            if (plotNaNs || ChartTypeHelper.IsAreaType(chartType) || chartType == ChartType.StockOHLC || chartType == ChartType.StockHLC)
            {
                pc.showNaNs = pc.showNulls;
            }
            options.Add(pc.style);

            // overlays
            var overlays = new List<IOverlayOption>();
            for (int i1 = 0; i1 < series.Count; i1++)
            {
                // The style pair for series i1 supplies the detail key that ties an error bar or
                // trendline to that series' data. It is null when no series styles were built.
                string styleKey = style.Count > 0 && style[i1] != null && style[i1].Key != null ? style[i1].Key : null;
                if (series[i1].HasYErrorBars)
                {
                    this.AddErrorBarOverlay(series[i1].YErrorBars, styleKey, fontSize, overlays);
                }
                if (series[i1].HasXErrorBars)
                {
                    this.AddErrorBarOverlay(series[i1].XErrorBars, styleKey, fontSize, overlays);
                }
                TrendlineCollection j1 = series[i1].Trendlines;
                // For candlestick and high-low-open-close plots each series index maps to its
                // price field, and trendlines use these fields. For other kinds the list is empty.
                var relevantFields = GetOhlcFieldNames(typeOptions.ChartKind, i1);
                if (j1 != null && j1.Count > 0)
                {
                    var vEnd = j1.Extension;
                    for (int w = 0; w < vEnd.Count; w++)
                    {
                        this.AddTrendlines(vEnd[w], styleKey, relevantFields, overlays);
                    }
                }
            }

            // Series lines are added after all per-series error bars and trendlines, so they come
            // last in the overlay list.
            if (group != null && group.HasSeriesLines)
            {
                this.AddBarLineOverlay(group.SeriesLines, fontSize, overlays);
            }

            if (overlays.Count > 0)
            {
                pc.overlays = overlays;
            }

            // Bar plot group
            if (group != null)
            {
                // Bar settings are made only for bar and column groups, and only when
                // CreateBarOption returns something. Groups are attached only when series-style
                // pairs exist.
                if (group.GroupType == ChartGroupKind.BarGroup || group.GroupType == ChartGroupKind.ColumnGroup)
                {
                    var bar = this.CreateBarOption(group);
                    IPlotBarOption b1 = null;
                    if (bar != null)
                    {
                        b1 = new _PlotBarOption();
                        b1.overlap = bar.overlap;
                        b1.width = bar.width;
                        var bg = this.CreateBarGroups(name, style);
                        if (bg.Count > 0)
                        {
                            b1.groups = bg;
                        }
                    }
                    if (b1 != null)
                    {
                        pc.bar = b1;
                    }
                }
            }
            return pc;
        }

        /// <summary>
        /// Maps a series position to its price field. Candlestick uses 0..3 for high, low, open,
        /// close, and HighLowOpenClose uses 0..2 for high, low, close. E.g. HighLowOpenClose with
        /// index 2 gives ["close"]; index 3, or any other chart kind, gives an empty list.
        /// </summary>
        List<string> GetOhlcFieldNames(string name, int index)
        {
            var e1 = new List<string>();
            if (name == "Candlestick")
            {
                if (index == 0)
                {
                    e1.Add("high");
                }
                else if (index == 1)
                {
                    e1.Add("low");
                }
                else if (index == 2)
                {
                    e1.Add("open");
                }
                else if (index == 3)
                {
                    e1.Add("close");
                }
            }
            else if (name == "HighLowOpenClose")
            {
                if (index == 0)
                {
                    e1.Add("high");
                }
                else if (index == 1)
                {
                    e1.Add("low");
                }
                else if (index == 2)
                {
                    e1.Add("close");
                }
            }
            return e1;
        }

        /// <summary>
        /// Adds one series-line overlay. As the usage here shows, BuildLineOptions returns the
        /// width in StartValue, the color in Color, the transparency in EndValue and the dash
        /// pattern in Caption.
        /// </summary>
        private void AddBarLineOverlay(ChartLines lines, double fontSize, List<IOverlayOption> overlays)
        {
            var tr = new _BarLineOverlayOption();
            tr.type = "BarLine";
            var f = this.BuildLineOptions(lines.Format, false, false, false);
            // A zero or negative width becomes 0.75 before scaling, so the line stays visible.
            if (f.StartValue <= 0)
            {
                f.StartValue = 0.75;
            }
            tr.style = new _StyleOption();
            tr.style.stroke = f.Color;
            // Transparency becomes opacity, e.g. an EndValue of 0.25 gives a stroke opacity of
            // 0.75.
            tr.style.strokeOpacity = (1 - f.EndValue);
            tr.style.strokeWidth = ScaleStrokeWidth(f.StartValue, fontSize);
            if (f.Caption != null)
            {
                tr.style.strokeDasharray = f.Caption;
            }
            overlays.Add(tr);
        }

        /// <summary>
        /// Adds one error-bar overlay for an X or Y error bar, styled like series lines. Nothing is
        /// added when the bar includes neither plus nor minus.
        /// </summary>
        private void AddErrorBarOverlay(ErrorBarModel errorBar, string styleKey, double fontSize, List<IOverlayOption> overlays)
        {
            if (errorBar.Include == ErrorBarInclude.None)
            {
                return;
            }
            var bar = new _ErrorBarOption();
            var f = this.BuildLineOptions(errorBar.Format6, false, false, false);
            if (f.StartValue <= 0)
            {
                f.StartValue = 0.75;
            }
            bar.style = new _StyleOption();
            bar.style.stroke = f.Color;
            bar.style.strokeOpacity = (1 - f.EndValue);
            bar.style.strokeWidth = ScaleStrokeWidth(f.StartValue, fontSize);
            if (f.Caption != null)
            {
                bar.style.strokeDasharray = f.Caption;
            }
            bar.type = "ErrorBar";
            bar.display = GetOverlayDisplay(errorBar.Context.ChartType);
            // Y error bars are vertical and X error bars horizontal. On bar charts the value axis
            // is horizontal, so every error bar there is forced horizontal.
            bar.orientation = errorBar.Direction == Drawing.ErrorBarDirection.Y ? ErrorBarOrientation.Vertical : ErrorBarOrientation.Horizontal;
            if (ChartTypeHelper.IsBarType(errorBar.Context.ChartType))
            {
                bar.orientation = ErrorBarOrientation.Horizontal;
            }
            bar.direction = ToErrorBarDirection(errorBar.Include);
            bar.errorType = ToErrorBarErrorType(errorBar.ErrorType);
            bar.endCap = errorBar.EndStyle == EndStyleCap.Cap;
            bar.detailKey = new List<DataValueType>() { styleKey };
            // Custom bars carry a value for each point. Fixed and percentage bars carry one
            // amount, e.g. a percentage of 5 becomes 0.05. Standard deviation and standard error
            // are worked out per series, and only standard deviation passes its amount as a
            // multiple.
            switch (errorBar.ErrorType)
            {
                case ErrorBarType.Custom:
                    bar.detailLevel = DetailLevel.series;
                    bar.errorValues = CreateErrorValues(errorBar);
                    break;
                case ErrorBarType.StDev:
                    bar.value = errorBar.Amount;
                    bar.detailLevel = DetailLevel.series;
                    break;
                case ErrorBarType.FixedValue:
                    bar.value = errorBar.Amount;
                    break;
                case ErrorBarType.Percentage:
                    bar.value = errorBar.Amount / 100.0;
                    break;
                case ErrorBarType.StError:
                    bar.detailLevel = DetailLevel.series;
                    break;
            }
            overlays.Add(bar);
        }

        /// <summary>
        /// Builds one plus/minus pair per point that is plotted. A point counts when blanks show as
        /// zero, or when both its X and Y values are present. Skipped points add no entry, so a
        /// list position can be lower than the point index.
        /// </summary>
        private List<IErrorValueOption> CreateErrorValues(ErrorBarModel errorBar)
        {
            var io = new List<IErrorValueOption>();
            var values = errorBar.Context.XValues;
            var d = errorBar.Context.Values;
            for (int i = 0; i < errorBar.Context.PointCount; i++)
            {
                if (errorBar.Context.Chart.BlanksDisplay == DisplayBlanksAs.Zero || ((values[i] != null) && d[i] != null))
                {
                    var iE = new _ErrorValueOption();
                    // One plus value is used for every point. With several values, the value at
                    // the point's index is used, and a point past the end gets no positive value.
                    // Without a plus formula no positive value is set at all. The minus side
                    // follows the same rules.
                    if (!string.IsNullOrEmpty(errorBar.PlusFormula))
                    {
                        if (errorBar.PlusValues.Length == 1)
                        {
                            iE.positive = errorBar.PlusValues[0].Value;
                        }
                        else if (i < errorBar.PlusValues.Length)
                        {
                            iE.positive = errorBar.PlusValues[i].Value;
                        }
                    }
                    if (!string.IsNullOrEmpty(errorBar.MinusFormula))
                    {
                        if (errorBar.MinusValues.Length == 1)
                        {
                            iE.negative = errorBar.MinusValues[0].Value;
                        }
                        else if (i < errorBar.MinusValues.Length)
                        {
                            iE.negative = errorBar.MinusValues[i].Value;
                        }
                    }
                    io.Add(iE);
                }
            }
            return io;
        }

        /// <summary>
        /// Maps the model's error type to the overlay's error type; any value not listed falls back
        /// to standard error.
        /// </summary>
        private ErrorBarErrorType ToErrorBarErrorType(ErrorBarType type)
        {
            switch (type)
            {
                case ErrorBarType.Custom:
                    return ErrorBarErrorType.Custom;
                case ErrorBarType.FixedValue:
                    return ErrorBarErrorType.Fixed;
                case ErrorBarType.Percentage:
                    return ErrorBarErrorType.Percentage;
                case ErrorBarType.StDev:
                    return ErrorBarErrorType.StandardDeviation;
                case ErrorBarType.StError:
                    return ErrorBarErrorType.StandardError;
                default:
                    return ErrorBarErrorType.StandardError;
            }
        }

        /// <summary>
        /// Maps which sides are drawn; None never reaches here because AddErrorBarOverlay returns
        /// first, and any other value falls back to Both.
        /// </summary>
        private ErrorBarDirection ToErrorBarDirection(ErrorBarInclude include)
        {
            switch (include)
            {
                case ErrorBarInclude.Both:
                    return ErrorBarDirection.Both;
                case ErrorBarInclude.Plus:
                    return ErrorBarDirection.Plus;
                case ErrorBarInclude.Minus:
                    return ErrorBarDirection.Minus;
                default:
                    return ErrorBarDirection.Both;
            }
        }

        /// <summary>
        /// For stacked and clustered bars, columns and areas the overlay is drawn behind the data
        /// (afterSeries: the plot list draws those before the series); all other types draw it in
        /// front (beforeSeries).
        /// </summary>
        private OverlayDisplay GetOverlayDisplay(ChartType chartType)
        {
            // Exactly nine types take afterSeries. Line, scatter, pie and the other types not in
            // this list get beforeSeries.
            if (chartType == ChartType.Area || chartType == ChartType.ColumnClustered || chartType == ChartType.ColumnStacked || chartType == ChartType.ColumnStacked100 ||
                chartType == ChartType.BarClustered || chartType == ChartType.BarStacked || chartType == ChartType.BarStacked100 || chartType == ChartType.AreaStacked ||
                chartType == ChartType.AreaStacked100)
            {
                return OverlayDisplay.afterSeries;
            }
            return OverlayDisplay.beforeSeries;
        }

        /// <summary>
        /// Makes one bar group for each series-style pair, in order. Each group takes the plot name
        /// as its cluster, the pair key as its key and the pair value as its value field. No pairs
        /// gives an empty list, which the caller does not attach.
        /// </summary>
        private List<IBarGroupOption> CreateBarGroups(string cluster, List<StringPair> pairs)
        {
            var e = new List<IBarGroupOption>();
            foreach (var item in pairs)
            {
                var f = new _BarGroupOption();
                f.cluster = cluster;
                f.key = item.Key;
                f.valueField = item.Value;
                e.Add(f);
            }
            return e;
        }
        #endregion chart helpers
    }

}
