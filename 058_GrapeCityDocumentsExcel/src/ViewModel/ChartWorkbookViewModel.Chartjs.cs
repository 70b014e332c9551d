/*
 * Turns a spreadsheet chart model into option objects for a DataVisualization chart: label, text,
 * stroke, line and area styles, header options, axis ranges and positions, and the rows of point
 * data. Many style builders also add the option they create to the class's shared textStyles or
 * options lists, so each call registers one more entry there. The data path runs from
 * CreateDataOption into FillChartData, which builds one dictionary per point through
 * CreateDataPoint and GetFormattedValue. For line and area charts on a numeric category axis,
 * those rows are then merge-sorted by their axis key. The Is…Group predicates check the chart
 * kind; for a combo chart they check every series on one axis group instead.
 */
using System;
using AxisType = GrapeCity.Documents.Excel.Drawing.AxisType; // two imported namespaces hold this name: the one this file means
using ShapeFormat = GrapeCity.Documents.Excel.Drawing.ShapeFormat; // two imported namespaces hold this name: the one this file means
using System.Collections.Generic;
using System.Linq;
using GrapeCity.DataVisualization.Options;
using GrapeCity.Documents.Excel.Drawing;
using GrapeCity.Documents.Excel.Drawing.OOModels;
using ChartSeries = GrapeCity.Documents.Excel.Drawing.ChartSeries; // ambiguity


namespace GrapeCity.Documents.Excel.ViewModel
{
    internal partial class ChartOptionsBuilder
    {
#region Color

        // DvOption, Chart, TextStyles, RuleActionOptions and AllOptions: ChartOptionsBuilder.cs holds
        // them over the fields its constructor fills (the same five properties stood here too).



        private ILabelStyleOption CreateLabelStyle(IFontFormat fm, int zoom)
        {
            // The color is set only when ToCssColor gives a non-empty string. fontSize is the
            // point size times zoom, so 11 at zoom 2 gives "22". A size of 0 or less leaves
            // fontSize unset. This builder does not add its result to textStyles.
            ILabelStyleOption color = new _LabelStyleOption();
            string fstr = ChartTypeHelper.ToCssColor(fm.Color, false, true, false);
            if (!string.IsNullOrEmpty(fstr))
            {
                color.color = fstr;
            }
            if (!string.IsNullOrEmpty(fm.Name))
                color.fontFamily = fm.Name;

            if (fm.Size > 0)
                color.fontSize = (fm.Size * zoom).ToString();

            return color;
        }
        #endregion

#region Axis

        /// <summary>
        /// Returns the axis title's Interval as it is; no scale value is computed here.
        /// </summary>
        double GetScaleMinimum(ChartAxis pt) { return pt.AxisTitle.Interval; }

        /// <summary>
        /// If both ends are fixed, returns them unchanged. Otherwise ComputeTickBounds supplies a
        /// range: its Maximum is used as range and its Minimum as num. The result's Maximum is the
        /// fixed maximum, else 1, or 0 when range is 0 or below. The result's Minimum is the fixed
        /// minimum, else 0 unless num is negative.
        /// </summary>
        AxisScaleRange GetBarRange(ChartAxis pt)
        {
            if (!pt.IsMinimumScaleAuto && !pt.IsMaximumScaleAuto)
            {
                return new AxisScaleRange { Minimum = pt.MinimumScale, Maximum = pt.MaximumScale };
            }
            double max;
            double min = 0;
            double interval = 1;
            AxisScaleRange dounleInfo = pt.ComputeTickBounds(out max);
            double range = dounleInfo.Maximum;
            var num = dounleInfo.Minimum;
            if (!pt.IsMaximumScaleAuto)
            {
                interval = pt.MaximumScale;
            }
            else if (range <= 0)
            {
                interval = 0;
            }
            if (!pt.IsMinimumScaleAuto)
            {
                min = pt.MinimumScale;
            }
            else if (num < 0)
            {
                // A negative num whose magnitude exceeds range clamps to -1. Otherwise it rounds
                // down to a fifth: num -3 with range 10 gives Floor(-1.5)/5 = -0.4.
                if (Math.Abs(num) > range)
                {
                    min = -1;
                }
                else
                {
                    min = Math.Floor(num * 5 / range) / 5;
                }
            }

            var result = new AxisScaleRange();
            result.Minimum = min;
            result.Maximum = interval;
            return result;

        }

        /// <summary>
        /// Reads the font from the axis Gridlines. A size of 0 or less falls back to 10 before the
        /// zoom is applied, so size 0 at zoom 2 gives "20", formatted with invariant culture. Every
        /// call adds one more entry to textStyles.
        /// </summary>
        private ILabelStyleOption CreateAxisLabelStyle(ChartAxis pt, bool isAxisLabel, int zoom, bool isBarChart, bool isPrimary = false)
        {
            _LabelStyleOption labelStyteOption = new _LabelStyleOption();
            string fontSize = ((pt.Gridlines.Font.Size <= 0 ? 10 : pt.Gridlines.Font.Size) * zoom).ToString(System.Globalization.CultureInfo.InvariantCulture);                      
            labelStyteOption.color = ChartTypeHelper.ToCssColor(pt.Gridlines.Font.Color, isAxisLabel, isBarChart, isPrimary);
            labelStyteOption.fontFamily = pt.Gridlines.Font.Name;
            labelStyteOption.fontSize = fontSize;
            textStyles.Add(labelStyteOption);
            return labelStyteOption;
        }

        /// <summary>
        /// A null ColorStop gives null and registers nothing. Otherwise StartValue becomes the
        /// stroke width only when it is positive, and Color becomes the stroke only when it is not
        /// null. Caption is always copied to the dash array, even when it is null. The option is
        /// then added to options.
        /// </summary>
        private IStyleOption CreateStrokeStyle(ColorStop gl)
        {
           
                IStyleOption lineOptionBasic = null;
                if (gl != null)
                {
                    lineOptionBasic = new _StyleOption();
                    if(gl.StartValue > 0)
                    {
                        lineOptionBasic.strokeWidth = gl.StartValue;

                    }

                    if(gl.Color != null)
                    {
                        lineOptionBasic.stroke = gl.Color;
                    }

                    
                    lineOptionBasic.strokeDasharray = gl.Caption;

                    options.Add(lineOptionBasic);
                    return lineOptionBasic;

                }
                else
                {
                    return null;
                }
           
        }

        /// <summary>
        /// A visible axis maps the edge returned by ResolveLabelFlags through AxisPositionByEdge. A
        /// hidden axis is always AxisPosition.None, and its flags are not read.
        /// </summary>
        AxisPosition GetAxisPosition(ChartAxis axis)
        {
            if (axis.IsVisible)
            {
                LegendPosition2 pos = axis.ResolveLabelFlags();
                return AxisPositionByEdge[pos];
            }
            else
            {
                return AxisPosition.None;
            }
        }
#endregion

#region Chart

        /// <summary>
        /// True when the chart kind itself is a bar type. For a combo chart it is true only when
        /// every series on the group is a bar type, which includes a group with no series. Every
        /// other kind gives false.
        /// </summary>
        bool IsScatterGroup(ChartObject chart, AxisGroup group)
        {
            if (ChartTypeHelper.IsBarType(chart.ChartKind)) return true;
            if (chart.ChartKind == ChartType.Combo)
            {
                var enc2s = chart.SeriesCollection.GetSeriesByAxis(group);
                bool isAllDoughnut = true;
                foreach (var univariateChartObj in enc2s)
                {
                    if (!ChartTypeHelper.IsBarType(univariateChartObj.ChartType))
                    {
                        isAllDoughnut = false;
                        break;
                    }
                }
                return isAllDoughnut;
            }
            else
                return false;
        }

        /// <summary>
        /// Unlike the all-match predicates nearby, a single matching series on the group is enough
        /// here. A combo group with no series gives false.
        /// </summary>
        bool HasRadialOrBarSeries(ChartObject chart, AxisGroup group)
        {
            if (IsRadialOrBarType(chart.ChartKind)) return true;
            if (chart.ChartKind == ChartType.Combo)
            {
                foreach (var univariateChartObj in chart.SeriesCollection.GetSeriesByAxis(group))
                {
                    if (IsRadialOrBarType(univariateChartObj.ChartType))
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Matches the radar variants, the horizontal bar variants in 2D and 3D, sunburst and
        /// treemap. Any other type falls through to false.
        /// </summary>
        bool IsRadialOrBarType(ChartType type)
        {
            bool ret = false;
            switch (type)
            {
                case ChartType.Radar:
                case ChartType.BarClustered:
                case ChartType.BarStacked:
                case ChartType.BarStacked100:
                case ChartType.BarClustered3D:
                case ChartType.BarStacked3D:
                case ChartType.BarStacked1003D:
                case ChartType.RadarMarkers:
                case ChartType.RadarFilled:
                case ChartType.Sunburst:
                case ChartType.Treemap:
                    ret = true;
                    break;
            }
            return ret;
        }

        /// <summary>
        /// Same rule as IsScatterGroup, but for line types: the chart kind can match directly, or
        /// every series of a combo group must match. An empty combo group counts as a match.
        /// </summary>
        bool IsBubbleGroup(ChartObject chart, AxisGroup group)
        {
            if (ChartTypeHelper.IsLineType(chart.ChartKind)) return true;
            if (chart.ChartKind == ChartType.Combo)
            {
                var enc2s = chart.SeriesCollection.GetSeriesByAxis(group);
                bool isAllPie = true;
                foreach (var univariateChartObj in enc2s)
                {
                    if (!ChartTypeHelper.IsLineType(univariateChartObj.ChartType))
                    {
                        isAllPie = false;
                        break;
                    }
                }
                return isAllPie;
            }
            else
                return false;
        }

        /// <summary>
        /// Same all-series rule, applied with ChartTypeHelper.IsRadarType.
        /// </summary>
        bool IsAreaGroup(ChartObject chart, AxisGroup group)
        {
            if (ChartTypeHelper.IsRadarType(chart.ChartKind)) return true;
            if (chart.ChartKind == ChartType.Combo)
            {
                var enc2s = chart.SeriesCollection.GetSeriesByAxis(group);
                bool isAllWaterfall = true;
                foreach (var univariateChartObj in enc2s)
                {
                    if (!ChartTypeHelper.IsRadarType(univariateChartObj.ChartType))
                    {
                        isAllWaterfall = false;
                        break;
                    }
                }
                return isAllWaterfall;
            }
            else
                return false;
        }


        /// <summary>
        /// Same all-series rule, applied with ChartTypeHelper.IsColumnType.
        /// </summary>
        bool IsLineGroup(ChartObject chart, AxisGroup group)
        {
            if (ChartTypeHelper.IsColumnType(chart.ChartKind)) return true;
            if (chart.ChartKind == ChartType.Combo)
            {
                var enc2s = chart.SeriesCollection.GetSeriesByAxis(group);
                bool isAllHistogram = true;
                foreach (var univariateChartObj in enc2s)
                {
                    if (!ChartTypeHelper.IsColumnType(univariateChartObj.ChartType))
                    {
                        isAllHistogram = false;
                        break;
                    }
                }
                return isAllHistogram;
            }
            else
                return false;
        }

        /// <summary>
        /// Scans the class-level encodings list. Returns true as soon as one series on the group is
        /// a percent-stacked type, and false when none is.
        /// </summary>
        bool HasSeriesInGroup(ChartShape plotArea, AxisGroup group)
        {
            foreach (var enc2 in encodings)
            {
                if (enc2.AxisGroup != group) continue;
                if (ChartTypeHelper.IsPercentStackedType(enc2.ChartType)) return true;
            }
            return false;
        }

        /// <summary>
        /// Each series on the group is resolved through GetChartTypeOptions with the chart's kind.
        /// The result is true only if each one is a "Bar" with Range grouping, so a group with no
        /// series also gives true.
        /// </summary>
        bool AllBarSeriesInGroup(ChartObject chart, AxisGroup group)
        {
            var enc2s = chart.SeriesCollection.GetSeriesByAxis(group);
            bool isAllBarWithRange = true;
            foreach (var univariateChartObj in enc2s)
            {
                var sgod = this.GetChartTypeOptions(univariateChartObj, chart.ChartKind, false);
                if (sgod.ChartKind == "Bar" && sgod.Grouping == Group.Range)
                    continue;
                isAllBarWithRange = false;
                break;
            }
            return isAllBarWithRange;
        }

        #region Title
        
        /// <summary>
        /// Returns null when the model has no title. When the resolved text is empty, the header
        /// comes back with that empty title and no style, and neither textStyles nor options grows.
        /// Otherwise the text style is added to textStyles. The border style is added to options
        /// only when BuildLineOptions gives a line.
        /// </summary>
        private IHeaderOption CreateHeaderOption(ChartShape plotArea, int zoom)
        {
            ChartTitle title = chartModel.Title;
            if (title == null)
                return null;
            IHeaderOption headerOption = new _HeaderOption();
            headerOption.title = ResolveTitleText(plotArea, title);
            if (!string.IsNullOrEmpty(headerOption.title))
            {
                headerOption.textStyle.color = ChartTypeHelper.ToCssColor(title.Font.Color, false, true, false);
                headerOption.textStyle.fontFamily = title.Font.Name;
                if (title.Font.Italic)
                {
                    headerOption.textStyle.fontStyle = global::GrapeCity.DataVisualization.Chart.FontStyle.Italic;
                }
                if (title.Font.Bold)
                {
                    headerOption.textStyle.fontWeight = "Bold";
                }

                double titleSize = 0;
                bool titleFontSizeIsSet = false;
                // Font size precedence: an explicitly set size on the first run of the first
                // paragraph, then the first paragraph's font, then the title font. Validate with
                // false decides whether a size counts as set.
                var paras = title.TextFrame.TextRange.Paragraphs;
                if (paras != null && paras.Count > 0)
                {
                    var runs = title.TextFrame.TextRange.Paragraphs[0].Runs;
                    if (runs != null && runs.Count > 0 && ((GrapeCity.Documents.Excel.Drawing.FontFormat)runs[0].Font).Validate(FontPropertyKind.Size, false))
                    {
                        titleSize = runs[0].Font.Size;
                        titleFontSizeIsSet = true;
                    }
                    else if (((GrapeCity.Documents.Excel.Drawing.FontFormat)paras[0].Font).Validate(FontPropertyKind.Size, false))
                    {
                        titleSize = paras[0].Font.Size;
                        titleFontSizeIsSet = true;
                    }
                }
                if (!titleFontSizeIsSet)
                {
                    if (((GrapeCity.Documents.Excel.Drawing.FontFormat)title.Font).Validate(FontPropertyKind.Size, false))
                        titleSize = title.Font.Size;
                }
                // With no positive size found, DefaultFontSize is used. A run size of 14 at zoom 2
                // becomes "28".
                titleSize = titleSize > 0 ? titleSize : title.DefaultFontSize;
                headerOption.textStyle.fontSize = (titleSize * zoom).ToString(System.Globalization.CultureInfo.InvariantCulture);
                textStyles.Add(headerOption.textStyle);
                headerOption.style.fill = new _CssColorOption()
                {
                    color = ToCssColor(title.Format.Fill.Color, false, true, false)
                };

                var titleLine = this.BuildLineOptions(title.Format, false, true, false);
                if (titleLine != null)
                {
                    // A positive line width is scaled through ScaleStrokeWidth. Otherwise the
                    // width is a fixed 1, which is not multiplied by zoom.
                    headerOption.style.strokeWidth = titleLine.StartValue > 0 ? this.ScaleStrokeWidth(titleLine.StartValue, zoom) : 1;
                    string stroke = ToCssColor(title.Format.Line.Color, false, true, false);
                    headerOption.style.stroke = new _CssColorOption()
                    {
                        color = stroke
                    };

                    headerOption.style.strokeDasharray = titleLine.Caption;
                    options.Add(headerOption.style);
                }

            }
            return headerOption;
        }

        /// <summary>
        /// An explicit title Name wins. With exactly one series that is neither hierarchical nor a
        /// funnel, that series' name is used. Otherwise the text is DefaultText.
        /// </summary>
        private string ResolveTitleText(ChartShape plotArea, ChartTitle title)
        {
            if (!string.IsNullOrEmpty(title.Name))
            {
                return title.Name;
            }
            else if (encodings.Count == 1 && !ChartTypeHelper.IsHierarchical(encodings[0].ChartType) && !ChartTypeHelper.IsFunnel(encodings[0].ChartType))
            {
                return encodings[0].SeriesName;
            }
            else
            {
                return title.DefaultText;
            }
        }
        #endregion
        /// <summary>
        /// A line whose color is set with ColorType None gives null and registers nothing. A null
        /// Color still produces a style. The width defaults to 1 and is scaled through
        /// ScaleStrokeWidth for strokeWidth.
        /// </summary>
        private IStyleOption CreateLineStyle(ChartElementFormat style, int zoom)
        {
            ILineFormat multiLevelStyle = style.ChartFormat.Line;
            if (multiLevelStyle.Color != null && multiLevelStyle.Color.ColorType == SolidColorType.None)
            {
                return null;
            }
            else
            {

                IStyleOption styleOption = new _StyleOption();
                string str = ToCssColor(multiLevelStyle.Color, true, false, false);
                if (!string.IsNullOrEmpty(str))
                {
                    styleOption.stroke = new _CssColorOption()
                    {
                        color = str
                    };
                }
                double lineW = multiLevelStyle.Weight > 0 ? multiLevelStyle.Weight : 1;
                styleOption.strokeWidth = this.ScaleStrokeWidth(lineW, zoom);

                string lineDash = null;
                // Dash patterns are multiples of the unscaled weight lineW, not of the zoomed
                // strokeWidth. For example, Dash at weight 2 gives "8,6", and DashDot at weight 1
                // gives "4,3,1,3".
                switch (multiLevelStyle.DashStyle)
                {
                    case LineDashStyle.SquareDot:
                    case LineDashStyle.RoundDot:
                        lineDash = lineW.ToString() + ',' + (lineW * 3).ToString();
                        break;
                    case LineDashStyle.Dash:
                        lineDash = (lineW * 4).ToString() + ',' + (lineW * 3).ToString();
                        break;
                    case LineDashStyle.DashDot:
                        lineDash = (lineW * 4).ToString() + ',' + (lineW * 3).ToString() + ',' + lineW + ',' + (lineW * 3).ToString();
                        break;
                    case LineDashStyle.DashDotDot:
                        lineDash = (lineW * 3).ToString() + ',' + lineW + ',' + lineW + ',' + lineW + ',' + lineW + ',' + lineW;
                        break;
                    case LineDashStyle.LongDash:
                        lineDash = (lineW * 8).ToString() + ',' + (lineW * 3).ToString();
                        break;
                    case LineDashStyle.LongDashDot:
                        lineDash = (lineW * 8).ToString() + ',' + (lineW * 3).ToString() + ',' + lineW + ',' + (lineW * 3).ToString();
                        break;
                    case LineDashStyle.LongDashDotDot:
                        lineDash = (lineW * 8).ToString() + ',' + (lineW * 3).ToString() + ',' + lineW + ',' + (lineW * 3).ToString() + ',' + lineW + ',' + (lineW * 3).ToString();
                        break;
                    case LineDashStyle.SysDash:
                        lineDash = (lineW * 3).ToString() + ',' + lineW;
                        break;
                    case LineDashStyle.SysDot:
                        lineDash = lineW.ToString() + ',' + lineW;
                        break;
                    case LineDashStyle.SysDashDot:
                        lineDash = (lineW * 3).ToString() + ',' + lineW + ',' + lineW + ',' + lineW;
                        break;
                    // Solid, and any style not listed, leaves lineDash null, so no dash array is
                    // set.
                    case LineDashStyle.Solid:
                        break;
                }
                if (lineDash != null)
                {
                    styleOption.strokeDasharray = lineDash;
                }
                options.Add(styleOption);
                return styleOption;
            }
            
        }
      
#endregion

#region Series
        /// <summary>
        /// The format is cast to ChartNodeBase to read its Extension. Without an extension the
        /// option has no fill. Unlike the stroke builders, this one is not added to options.
        /// </summary>
        private IStyleOption CreateAreaStyle(ChartElementFormat cos, bool isAxisTitle, int zoom, bool isBarChart, bool isPrimary = false)
        {
            IStyleOption titleOption = new _StyleOption();
            ShapeFormat area = ((ChartNodeBase)cos).Extension;
            if (area != null)
            {
                titleOption.fill = CreateFillColor(area.Fill, isAxisTitle, isBarChart, isPrimary, false);
            }
            return titleOption;
        }
        #endregion

        /// <summary>
        /// A null Font gives an empty option. Color and family are copied whenever a font exists.
        /// The size, and the entry in textStyles, are added only when the size is positive.
        /// </summary>
        private ITextStyleOption CreateTextStyle(ChartElementFormat cos, bool isAxisLabel, int zoom, bool isBarChart, bool isPrimary = false)
        {
            ITextStyleOption titleOption = new _TextStyleOption();
            IFontFormat area = cos.Font;
            if (area != null)
            {
                titleOption.color = ChartTypeHelper.ToCssColor(area.Color, isAxisLabel, isBarChart, isPrimary);
                titleOption.fontFamily = area.Name;
                if (area.Size > 0)
                {
                    titleOption.fontSize = (area.Size * zoom).ToString(System.Globalization.CultureInfo.InvariantCulture);
                    textStyles.Add(titleOption);
                }
            }
            return titleOption;
        }



        /// <summary>
        /// When the first series is hierarchical, its hierarchy's leaf rows are the data. Otherwise
        /// the rows are built by FillChartData into data2d.
        /// </summary>
        private IDataOption CreateDataOption(ChartObject chart, List<ChartSeries> enc2list, DrawingContext pt, string dataName, object[] data, object[] cateData)
        {
            List<object> data2d = new List<object>();
            if (enc2list != null && enc2list.Count > 0 && enc2list[0] != null && ChartTypeHelper.IsHierarchical(enc2list[0].ChartType))
            {
                data2d = enc2list[0].HierarchyDataModel.GetLeafRows();
            }
            else
            {
                FillChartData(chart, enc2list, data2d, pt, data, cateData);
            }
            if (data2d != null && data2d.Count > 0)
            {
                var plotAxis = chart.Axes.GetAxis(AxisType.Category, AxisGroup.Primary);
                // Rows are sorted only for line or area charts whose primary category axis has a
                // numeric scale. The sort key is "x" unless a first series exists to supply
                // GetAxisId.
                if ((ChartTypeHelper.IsLineType(chart.ChartKind) || ChartTypeHelper.IsAreaType(chart.ChartKind)) && plotAxis != null && plotAxis.HasNumericScale())
                {
                    string axisAlias = "x";
                    if (enc2list != null && enc2list.Count > 0)
                    {
                        var serieInfo = enc2list[0];
                        axisAlias = GetAxisId(serieInfo);
                    }
                    SortRecursively(data2d, 0, data2d.Count - 1, axisAlias);
                }
            }
            var dataOption = new _DataOption() { values = data2d, name = dataName };
            // dateFormats depends only on the chart's first series: "date" when its categories are
            // numeric, otherwise "General".
            if (chart.SeriesCollection.Count > 0 && chart.SeriesCollection[0].HasNumericCategories)
            {
                dataOption.dateFormats = new List<string>() { "date" };
            }
            else
            {
                dataOption.dateFormats = new List<string>() { "General" };
            }
            return dataOption;
        }

        /// <summary>
        /// Top-down merge sort over the inclusive range start..end. For 0..4, mid is 2, so 0..2 and
        /// 3..4 are sorted first and then merged. A range of one or zero items returns at once.
        /// </summary>
        private void SortRecursively(List<object> data, int start, int end, string axisAlias)
        {
            if (start < end)
            {
                int mid = (start + end) / 2;
                SortRecursively(data, start, mid, axisAlias);
                SortRecursively(data, mid + 1, end, axisAlias);
                MergeRanges(data, start, mid, end, axisAlias);
            }
        }

        /// <summary>
        /// Every row must be a Dictionary&lt;string, object&gt;, or the cast throws
        /// InvalidCastException. The key is compared as an int only when it is stored as a string
        /// that int.TryParse accepts. A missing key, a boxed number or "2.5" never parses.
        /// </summary>
        private void MergeRanges(List<object> data, int start, int mid, int end, String axisAlias)
        {
            var tmp = new object[end - start + 1];
            var i = start;
            var j = mid + 1;
            var k = 0;

            while (i <= mid && j <= end)
            {
                int numI = 0;
                int numJ = 0;
                bool isNumI = false;
                bool isNumJ = false;
                if (((Dictionary<string, object>)data[i]).ContainsKey(axisAlias))
                {
                    isNumI = int.TryParse(((Dictionary<string, object>)data[i])[axisAlias] as string, out numI);
                }
                if (((Dictionary<string, object>)data[j]).ContainsKey(axisAlias))
                {
                    isNumJ = int.TryParse(((Dictionary<string, object>)data[j])[axisAlias] as string, out numJ);
                }
                // The right row goes first only when both keys parse and the left is larger: "10"
                // against "9" takes "9". Ties and unparsable keys keep the left row first, so
                // equal rows stay in their input order.
                if (isNumI && isNumJ && numI > numJ)
                {
                    tmp[k++] = data[j++];
                }
                else
                {
                    tmp[k++] = data[i++];
                }
            }
            // After the main loop only one side can still hold rows, so the order of these two
            // copy loops does not change the result.
            while (j <= end)
            {
                tmp[k++] = data[j++];
            }
            while (i <= mid)
            {
                tmp[k++] = data[i++];
            }
            // The buffer is copied back over start..end. The caller's list is therefore sorted in
            // place.
            k = 0;
            for (i = start; i <= end; i++)
            {
                data[i] = tmp[k];
                k++;
            }

        }

        /// <summary>
        /// isTimeAxis comes from the primary category axis and is passed to every point. A null
        /// chart leaves it false and treats the kind as Combo.
        /// </summary>
        private void FillChartData(ChartObject chart, List<ChartSeries> enc2list, List<object> data2d, DrawingContext pt, object[] data, object[] cateData)
        {
            bool isTimeAxis = false;
            var axis = chart != null
                && chart.Axes != null
                ? chart.Axes.GetAxis(AxisType.Category, AxisGroup.Primary)
                : null;
            isTimeAxis = axis != null
                && axis.IsTimeScale();

            ChartType chartType = chart != null ? chart.ChartKind : ChartType.Combo;
            if (ChartTypeHelper.IsStockType(chartType))
            {
                // OHLC
                string[] roles = StockFieldNames[chartType];
                SeriesDictionary info = new SeriesDictionary();
                for (int lstIndex = 0; lstIndex < enc2list.Count; ++lstIndex)
                {
                    var serieInfo = enc2list[lstIndex];
                    string key = roles[lstIndex];
                    object[] rawValues = serieInfo.XValues;
                    double?[] data_values = serieInfo.Values;

                    // Dates come from the first series' XValues only. With numeric categories,
                    // each value is unboxed as a double and converted from a serial date.
                    if (info.Items == null)
                    {
                        info.Items = new object[rawValues.Length];
                        if (serieInfo.HasNumericCategories)
                        {
                            for (int j = 0; j < rawValues.Length; j++)
                            {
                                info.Items[j] = DateSerial.SerialToDateTime((double)rawValues[j]);
                            }
                        }
                        else
                        {
                            for (int j = 0; j < rawValues.Length; j++)
                            {
                                info.Items[j] = rawValues[j];
                            }
                        }
                       
                    }
                    info[key] = data_values;
                }

                int count = info.Items != null ? info.Items.Length : 0;
                // Each row uses the same converted date for "date" and "label". High, low and
                // close are always read. Open and volume are added only when that role was filled.
                for (int i = 0; i < count; i++)
                {
                    Dictionary<string, object> obj = new Dictionary<string, object>();
                    var date = this.ConvertCellValue(info.Items[i], true, pt, false);
                    obj.Add("date", date);
                    obj.Add("label", date);
                    obj.Add("high", info["high"][i]);
                    obj.Add("low", info["low"][i]);
                    obj.Add("close", info["close"][i]);
                    if (info["open"] != null)
                        obj.Add("open", info["open"][i]);
                    if (info["volume"] != null)
                        obj.Add("volume", info["volume"][i]);
                    
                    data2d.Add(obj);
                }
            }
            else
            {
                Dictionary<string, int> catetp = new Dictionary<string, int>();
                // isAllPie stays true only when each series displays as a pie or doughnut variant;
                // an empty list also leaves it true. It changes how pie-based points fill their
                // axis key.
                bool isAllPie = true;
                foreach (var field in enc2list)
                {
                    ChartType sstype = field.DisplayChartType;
                    if (sstype == ChartType.Pie || sstype == ChartType.Pie3D || sstype == ChartType.PieExploded
                        || sstype == ChartType.PieExploded3D || sstype == ChartType.PieOfPie || sstype == ChartType.BarOfPie
                        || sstype == ChartType.Doughnut || sstype == ChartType.DoughnutExploded)
                        continue;
                    else
                    {
                        isAllPie = false;
                        break;
                    }
                }

                // SplitByAxisGroup runs whenever there are series, except for pie, funnel and
                // bubble chart kinds.
                if (enc2list.Count > 0 && !ChartTypeHelper.IsPieType(chartModel.ChartKind) && !ChartTypeHelper.IsFunnel(chartModel.ChartKind)
                    && !ChartTypeHelper.IsBubbleType(chartModel.ChartKind))
                    this.SplitByAxisGroup(enc2list);

                object[] cateLast = null;
                foreach (var serieInfo in enc2list)
                {
                    string typeCode = serieInfo.GetChartTypeCode();
                    var sinfo = this.GetChartTypeOptions(serieInfo, ChartType.Combo, false);
                    object[] curData;
                    // Series with x values use the precomputed primaryAxisData or
                    // secondaryAxisData for their group when it is set, and their own XValues
                    // otherwise. Series without x values use the data or cateData argument for
                    // their group.
                    if (!serieInfo.HasEmptyXValues())
                    {
                        object[] axisData = serieInfo.AxisGroup == AxisGroup.Primary ? primaryAxisData : secondaryAxisData;
                        curData = axisData != null ? axisData : serieInfo.XValues;
                    }
                    else
                    {
                        curData = serieInfo.AxisGroup == AxisGroup.Primary ? data : cateData;
                    }
                    // Bar series with no x-value references share one category array. The first
                    // such series stores its categories in cateLast, and each later one reuses
                    // them.
                    if (ChartTypeHelper.IsBarType(serieInfo.ChartType) && (null == serieInfo.XValueReferences || serieInfo.XValueReferences.Count == 0))
                    {
                        if (null == cateLast)
                        {
                            cateLast = curData;
                        }
                        else
                        {
                            curData = cateLast;
                        }
                    }
                    bool isCustomData = sinfo.IsAreaBaseline;
                    object[] curSerieName = null;
                    if (isCustomData)
                    {
                        curSerieName = serieInfo.XValues;
                    }
                    double?[] curSerieData = serieInfo.Values;
                    double?[] curBubbleSize = null;
                    if (sinfo.IsBubble)
                    {
                        curBubbleSize = serieInfo.BubbleSizes;
                    }
                    var curCatAxis = chart.Axes.GetAxis(AxisType.Category, serieInfo.AxisGroup);

                    // For numeric categories, null entries are dropped. After that, a category's
                    // index can differ from its value's index.
                    if (serieInfo.HasNumericCategories)
                    {
                        curData = this.RemoveNullValues(curData);
                    }

                    object[] curCateData = curData;
                    if (null != curData)
                    {
                        // Separate label and value arrays are built when the category axis has no
                        // numeric scale and ChartTypeHelper.AllValuesArenvoZoOrBlank is false, or
                        // whenever the chart is a pie. Item1 becomes the labels and Item2 the
                        // values.
                        if ((curCatAxis != null && !curCatAxis.HasNumericScale() && !ChartTypeHelper.AllValuesArenvoZoOrBlank(curData, false))
                            || ChartTypeHelper.IsPieType(chart.ChartKind))
                        {
                            var t = this.BuildCategoryLabels(curData, serieInfo.HasNumericCategories);
                            curCateData = t.Item1;
                            curData = t.Item2;
                        }
                    }

                    string dataFiled = this.GetSeriesName(serieInfo, catetp);

                    int len = curSerieData != null ? curSerieData.Length : 0;
                    bool areaStyle = sinfo.ChartKind == "Area";

                    for (int valueIndex = 0; valueIndex < len; ++valueIndex)
                    {
                        // The value and color keys carry the series type code. If GetChartTypeCode
                        // returned "Line", the keys would be "valueLine" and "colorLine", so
                        // series with different codes fill separate columns.
                        var obj = CreateDataPoint(sinfo, dataFiled, curCateData, curData, curSerieData, valueIndex, this.GetAxisId(serieInfo),
                                "value" + typeCode, "color" + typeCode, curSerieName,
                                areaStyle, pt, isAllPie, isTimeAxis);
                        if (obj == null) continue;

                        // Bubble sizes are read at the same index as the values. BubbleSizes must
                        // therefore be at least as long as Values.
                        if (null != curBubbleSize && curBubbleSize.Length != 0)
                            obj.Add("bubbleSizeField", curBubbleSize[valueIndex]);
                        data2d.Add(obj);
                    }
                }
            }
        }

        /// <summary>
        /// Copies the array into a list and walks it backwards, so RemoveAt never shifts an item
        /// that has not been checked yet. [1, null, 3] gives [1, 3], and the input array is left as
        /// it was.
        /// </summary>
        private object[] RemoveNullValues(object[] a)
        {
            var nostr = a.ToList();

            for(int i = nostr.Count - 1; i >= 0; --i){
                if (nostr[i] == null){
                    nostr.RemoveAt(i);
                }
            }
            return nostr.ToArray();
        }

        /// <summary>
        /// Builds one point. It returns null when the point should be skipped, which FillChartData
        /// then leaves out. isAbs, true for horizontal bars, only changes how a missing category
        /// index is numbered in GetFormattedValue.
        /// </summary>
        private Dictionary<string, object> CreateDataPoint(ChartTypeOptions sinfo, string dataFiled, object[] cateData, object[] curData, double?[] curSerieData, int valueIndex,
            string axisAlias, string valueAlias, string colorAlias, object[] curSerieName, bool areaStyle, DrawingContext pt, bool isAllPie, bool isTimeAxis)
        {
            Dictionary<string, object> obj = new Dictionary<string, object>();
            double? value = curSerieData[valueIndex];
            bool isInverted = false;
            bool canBeSkipBySwitchBlankOption = sinfo.IsPieBased;
            bool isAbs = sinfo.ChartKind == "Bar" && sinfo.IsHorizontal;
            // Pie-based values are made non-negative: -5 becomes 5. A null value becomes 0 and is
            // marked, so it can be dropped once its category is known.
            if (canBeSkipBySwitchBlankOption)
            {
                if (value == null)
                {
                    value = 0;
                    isInverted = true;
                }
                value = Math.Abs((double)value);
            }


            // In area series a null value becomes 0, so the shape keeps its point instead of
            // losing it.
            if (areaStyle && value == null)
            {
                value = 0;
            }

            obj.Add(valueAlias, this.ConvertCellValue(value, false, pt, false));
            if (canBeSkipBySwitchBlankOption)
            {
                // In a combo chart that also has non-pie series, the axis key gets the first
                // category. Otherwise it gets the series name.
                if (!isAllPie && chartModel.ChartKind == ChartType.Combo)
                {
                    obj.Add(axisAlias, GetFormattedValue(curData, 0, pt, isAbs, false));
                }
                else
                {
                    obj.Add(axisAlias, dataFiled);
                }

                var currentDataValue = GetFormattedValue(curData, valueIndex, pt, isAbs, false);
                // A pie point whose value and category were both missing is dropped.
                if (isInverted && currentDataValue == null)
                {
                    return null;
                }

                obj.Add(colorAlias, currentDataValue != null ? currentDataValue.ToString() : "");
                obj.Add("label", currentDataValue != null ? currentDataValue.ToString() : "");
            }
            else
            {
                var currentDataValue = GetFormattedValue(curData, valueIndex, pt, isAbs, isTimeAxis);

                // A non-pie point is dropped only when both its value and its category are null. A
                // point with just one of the two is kept.
                if (value == null && currentDataValue == null)
                    return null;

                var currentCateValue = GetFormattedValue(cateData, valueIndex, pt, isAbs, false);
                obj.Add("label", currentCateValue);

                // A CalcError category gets its index appended, such as the error text followed by
                // "3". Several error points therefore get distinct axis keys.
                if (curData != null && valueIndex < curData.Length && curData[valueIndex] is CalcError)
                {
                    obj.Add(axisAlias, currentDataValue.ToString() + valueIndex);
                }
                else
                {
                    obj.Add(axisAlias, currentDataValue);
                }
                obj.Add(colorAlias, dataFiled);
                // The name comes from the per-point name array, falling back to the category, and
                // then to an empty string.
                if (curSerieName != null)
                    obj.Add("name", ((curSerieName[valueIndex] ?? currentDataValue)?.ToString()) ?? "");
            }
            return obj;
        }

        /// <summary>
        /// With an array, an index outside it gives null, which is returned before any conversion.
        /// Without an array, the value is the 1-based position: index 0 gives "1" as a string when
        /// c is set and the chart is not a funnel, and the integer 1 otherwise. The result goes
        /// through ConvertCellValue, with the last argument passed as its fourth argument.
        /// </summary>
        private object GetFormattedValue(object[] a, int b, DrawingContext pt, bool c, bool isBarChart)
        {
            object curDataValue = null;
            if (a != null)
            {
                if (b < 0 || b >= a.Length) return curDataValue;
                curDataValue = a[b];
            }
            else if (c && !ChartTypeHelper.IsFunnel(chartModel.ChartKind))
            {
                curDataValue = ((b + 1)).ToString() ?? "";
            }
            else
            {
                curDataValue = b + 1;
            }
            return ConvertCellValue(curDataValue, false, pt, isBarChart);
        }
    }
}
