/*
 * Turns a chart shape and the builder's chart model into the top-level configuration object for
 * the visualization engine. It sets global area and text styles, the selection mode, a palette for
 * stock, circular and hierarchical charts, and a header. When any axis options exist, it also adds
 * one plot area that carries the axes, the inner border, legend settings, merged legend entries,
 * and either margins or padding. BuildConfig reads builder fields such as chartModel, encodings,
 * legendLayout, categoryAxisModel, chartScale, hasEmptySeriesName and hideSeriesItems, so these
 * must be set before it runs. As it builds several style, padding and plugin objects, it also
 * appends them to the shared options list.
 */
namespace GrapeCity.Documents.Excel.ViewModel
{
    using System;
    using System.Collections.Generic;
    using System.Text.Json;
    using GrapeCity.DataVisualization.Options;
    internal partial class ChartOptionsBuilder
    {
        /// <summary>
        /// Builds the config in a fixed order: global styles, palette, header, plot area with
        /// legends and margins, then pie, sunburst and funnel bar settings. The plot names in merge
        /// and mergeSortOrder become merged legend entries, forceScatterZero is passed on to
        /// CreateAxisOptions, and subChartDecreseRatio becomes the funnel bar width.
        /// </summary>
        private IConfigOption BuildConfig(Drawing.ChartShape plot,
            List<string> merge, List<string> mergeSortOrder, List<IColorOption> paletteItems,
            int plotIndex, Drawing.DrawingContext drawingContext, bool forceScatterZero, double subChartDecreseRatio)
        {
            // Stock charts select individual points; every other kind selects along the Y axis.
            // Adorners are turned off only when the workbook is exporting and the plot is visible;
            // for example, exporting a hidden plot still keeps them on.
            var config = new _ConfigOption
            {
                dvStyle = CreateAreaStyle(chartModel.ChartFormat, false, 1, true, false),
                textStyle = CreateTextStyle(chartModel.ChartFormat, false, 1, true, false),
                selectionMode = Drawing.ChartTypeHelper.IsStockType(chartModel.ChartKind)
                    ? SelectionMode.Points // "DataPoints": the engine's point-by-point selection mode
                    : SelectionMode.YAxis,
                selectedStyle =
                {
                    adorners = !((Worksheet3)(object)drawingContext).Workbook2.IsExporting || !plot.IsVisible
                },
            };
            // An empty palette list leaves config.palette unset, so the engine keeps its own
            // colours.
            if (paletteItems.Count > 0)
            {
                // Only stock, circular and hierarchical kinds get an explicit palette; other kinds
                // ignore paletteItems here. This check reads the plot's own chart kind, while most
                // later checks read chartModel.ChartKind.
                if (Drawing.ChartTypeHelper.IsStockType(plot.Extension.ChartKind)
                    || Drawing.ChartTypeHelper.IsCircularType(plot.Extension.ChartKind)
                    || Drawing.ChartTypeHelper.IsHierarchical(plot.Extension.ChartKind))
                {
                    var palette = new List<IPaletteItemOption>();
                    foreach (var paletteItem in paletteItems)
                        palette.Add(new _PaletteItemOption
                        {
                            color = paletteItem,
                        });
                    config.palette = palette;
                }
            }

            // header
            bool thereIsHeader = false;
            // The header is created whenever CreateHeaderOption returns something, even without a
            // title. Its width is fixed at zero pixels.
            var headerValues = CreateHeaderOption(plot, 1);
            if (headerValues is not null)
            {
                config.header = new _HeaderOption
                {
                    width = new _ValueOption
                    {
                        type = ValueOptionType.Pixel,
                        value = 0.0,
                    }
                };
                // thereIsHeader is set only for a non-empty title, and it later affects the
                // padding that GetPlotPadding computes.
                if (!string.IsNullOrEmpty(headerValues.title))
                {
                    config.header.title = headerValues.title;
                    thereIsHeader = true;
                }

                if (headerValues.textStyle is not null)
                {
                    config.header.textStyle = headerValues.textStyle;
                }
                if (headerValues.style is not null)
                {
                    config.header.style = headerValues.style;
                }
            }
            // axis
            var axisOptions = CreateAxisOptions(plot, merge, mergeSortOrder, 1, forceScatterZero);

            // With no axis options, no plot area is added, so the config also gets no legend,
            // margins or padding.
            if (axisOptions.Count > 0)
            {
                var plotAreaFill = chartModel.PlotArea.Extension.Fill;
                // When no fill can be converted, a fully transparent colour is used so the inner
                // plot area still has a defined fill.
                var plotAreaFillOption = CreateFillColor(plotAreaFill, false, true, false, false)
                                         ?? new _CssColorOption { color = "rgba(0,0,0,0)" };

                var plotAreaOption = new _PlotAreaOption();
                plotAreaOption.innerPlotAreaStyle = new _StyleOption();

                // Hierarchical charts keep an inner plot area style but get no fill on it.
                if (!Drawing.ChartTypeHelper.IsHierarchical(chartModel.ChartKind))
                {
                    plotAreaOption.innerPlotAreaStyle.fill = plotAreaFillOption;
                }

                // The returned object carries the border width in StartValue and the dash pattern
                // in Caption, as the next lines read them.
                var borderInfo = BuildLineOptions(((Drawing.ChartNodeBase)chartModel.PlotArea).Extension, false, true, false);
                if (borderInfo is not null)
                {
                    plotAreaOption.innerPlotAreaStyle.stroke = new _CssColorOption { color = ToCssColor(((Drawing.ChartNodeBase)chartModel.PlotArea).Extension.Line.Color, false, true) };
                    // A border width of zero falls back to a 1-pixel stroke instead of hiding the
                    // border; any other width is scaled.
                    plotAreaOption.innerPlotAreaStyle.strokeWidth = borderInfo.StartValue != 0 ? ScaleStrokeWidth(borderInfo.StartValue, 1) : 1;
                    plotAreaOption.innerPlotAreaStyle.strokeDasharray = borderInfo.Caption;
                    options.Add(plotAreaOption.innerPlotAreaStyle);
                }

                plotAreaOption.axes = axisOptions;
                plotAreaOption.column = 0;
                plotAreaOption.row = 0;
                // When chartModel.Legend is null, this legend only gets the Bottom position and no
                // text style.
                var legend = new _GlobalLegendOption();
                ColorStop legendBorderInfo = null;
                if (chartModel.Legend is not null)
                {
                    legend.orientation = GetOrientation(chartModel.Legend.Position);
                    ((ILegendsOption)legend).groupOrientation = GetOrientation(chartModel.Legend.Position);
                    legend.textStyle = CreateTextStyle(chartModel.Legend.Extension, 1);
                    legendBorderInfo = BuildLineOptions(((Drawing.ChartNodeBase)chartModel.Legend).Extension, false, true, false);
                    // A legendLayout switches the legend to a relative position placed by the
                    // engine plugin. Otherwise, the mapped Excel-style position and computed
                    // padding are used.
                    if (legendLayout is not null)
                    {
                        // With no overlay and no category axis model, the plugin arguments read
                        // {"showLegendWithoutOverlappingChart":true,"symbolSize":{"width":
                        // 28},"excelPosition":"…"}. An overlaid legend sends false and leaves out
                        // excelPosition entirely.
                        var plugin = !chartModel.Legend.Overlay && categoryAxisModel is null ? "true" : "false";
                        var relativePosition = !chartModel.Legend.Overlay ? $",\"excelPosition\":\"{LegendPositionMap[chartModel.Legend.Position]}\"" : "";
                        var legendPlugin = new _ConfigPluginOption
                        {
                            name = "SjsLegendViewManagerPlugin",
                            type = "LegendViewManagerModel",
                            arguments = new _Option(JsonDocument.Parse("{\"showLegendWithoutOverlappingChart\":" + plugin + ",\"symbolSize\":{\"width\": 28}" + relativePosition + "}").RootElement)
                        };
                        plotAreaOption.plugins.Add(legendPlugin);
                        ((ILegendsOption)legend).position = LegendPosition.Relative;
                        ((ILegendsOption)legend).top = legendLayout.BarStyle.Number;
                        ((ILegendsOption)legend).left = legendLayout.LineStyle.Number;
                        // The plugin is registered in the shared options list as well as on the
                        // plot area.
                        options.Add(legendPlugin);
                    }
                    else
                    {
                        ((ILegendsOption)legend).position = LegendPositionMap[chartModel.Legend.Position];
                        
                        // A legend font size of zero counts as 10, so each side gets 10 / 3 ≈ 3.33
                        // pixels of padding.
                        var fontSizeTwips = chartModel.Legend.Extension.Size == 0 ? 10 : chartModel.Legend.Extension.Size;
                        legend.padding = new _PaddingOption();
                        legend.padding.bottom = new _ValueOption { type = ValueOptionType.Pixel, value = fontSizeTwips / 3.0 };
                        legend.padding.top = new _ValueOption { type = ValueOptionType.Pixel, value = fontSizeTwips / 3.0 };
                        legend.padding.right = new _ValueOption { type = ValueOptionType.Pixel, value = fontSizeTwips / 3.0 };
                        legend.padding.left = new _ValueOption { type = ValueOptionType.Pixel, value = fontSizeTwips / 3.0 };
                        options.Add(legend.padding);
                    }
                }
                else
                {
                    ((ILegendsOption)legend).position = LegendPosition.Bottom;
                }

                plotAreaOption.legend = legend;
                // Unlike the plot area border, a legend border with a width of zero or less gets a
                // stroke width of 0 rather than 1.
                if (legendBorderInfo is not null)
                {
                    var legendStroke = ToCssColor(((Drawing.ChartNodeBase)chartModel.Legend).Extension.Line.Color, false, true);
                    ((IStyleOption)plotAreaOption.legend.style).stroke = new _CssColorOption { color = legendStroke };
                    ((IStyleOption)plotAreaOption.legend.style).strokeWidth = legendBorderInfo.StartValue > 0 ? ScaleStrokeWidth(legendBorderInfo.StartValue, 1) : 0;
                    ((IStyleOption)plotAreaOption.legend.style).strokeDasharray = legendBorderInfo.Caption;
                    options.Add(plotAreaOption.legend.style);
                }

                // The fill is skipped only when the converted colour is empty. An automatic colour
                // becomes "transparent" in ToCssColor, so it still sets a fill.
                if (chartModel.Legend is not null && chartModel.Legend.LegendFormat is not null)
                {
                    var fill = ToCssColor(chartModel.Legend.LegendFormat.Fill.Color, false, true);
                    if (!string.IsNullOrEmpty(fill))
                    {
                        ((IStyleOption)plotAreaOption.legend.style).fill = new _CssColorOption { color = fill };
                    }
                }

                // legends
                var legends = new List<ILegendOption>();

                ILegendOption legendOption = null;
                if (chartModel.Legend is not null)
                {
                    // Clustered bar charts sort entries ascending unless the first axis is
                    // reversed. Stacked non-bar charts sort ascending only when the legend is at
                    // the right, left or corner. Every other case keeps None. A kind that passes
                    // IsBarType never reaches the stacked check.
                    var sortOrder = SortOrder.None;
                    if (Drawing.ChartTypeHelper.IsBarType(chartModel.ChartKind))
                    {
                        if (chartModel.ChartKind is Drawing.ChartType.BarClustered or Drawing.ChartType.BarClustered3D)
                        {
                            sortOrder = axisOptions.Count > 0 && axisOptions[0].reversed == true ? SortOrder.None : SortOrder.Ascending;
                        }
                    }
                    else if (Drawing.ChartTypeHelper.IsStackedType(chartModel.ChartKind))
                    {
                        if (chartModel.Legend.Position is Drawing.LegendPosition.Right or Drawing.LegendPosition.Left
                            or Drawing.LegendPosition.Corner)
                            sortOrder = SortOrder.Ascending;
                    }

                    // A corner legend is pinned to the top right; other positions leave the
                    // alignment to the engine.
                    if (chartModel.Legend.Position == Drawing.LegendPosition.Corner)
                    {
                        legendOption = new _LegendOption
                        {
                            title = "",
                            type = LegendType.Series,
                            vAlign = VAlign.Top,
                            hAlign = HAlign.Right,
                            sortOrder = sortOrder,
                        };
                    }
                    else
                    {
                        legendOption = new _LegendOption
                        {
                            title = "",
                            type = LegendType.Series,
                            sortOrder = sortOrder,
                        };
                    }

                    if (legendLayout is not null)
                    {
                        legendOption.width = new _ValueOption { value = legendLayout.Ribbon.Number, type = ValueOptionType.Percentage };
                        legendOption.height = new _ValueOption { value = legendLayout.Shadow.Number, type = ValueOptionType.Percentage };
                    }
                    else
                    {
                        legendOption.itemPadding = new _PaddingOption();
                        legendOption.itemPadding.bottom = new _ValueOption { type = ValueOptionType.Pixel, value = Convert.ToDouble(legend.textStyle.fontSize) / 3 };
                        legendOption.itemPadding.top = new _ValueOption { type = ValueOptionType.Pixel, value = Convert.ToDouble(legend.textStyle.fontSize) / 3 };
                        legendOption.itemPadding.right = new _ValueOption { type = ValueOptionType.Pixel, value = Convert.ToDouble(legend.textStyle.fontSize) / 3 };
                        legendOption.itemPadding.left = new _ValueOption { type = ValueOptionType.Pixel, value = Convert.ToDouble(legend.textStyle.fontSize) / 3 };
                        options.Add(legendOption.itemPadding);
                    }

                    // When any series name is empty, one item per series is listed explicitly, in
                    // the order the series enumerator yields them.
                    if (hasEmptySeriesName && !hideSeriesItems)
                    {
                        using (var seriesEnumerator = plot.Extension.SeriesCollection.GetSeriesEnumerator())
                        {
                            while (seriesEnumerator.MoveNext())
                            {
                                legendOption.items.Add(new _LegendItemOption { text = seriesEnumerator.Current.SeriesName });
                            }
                        }
                    }

                    // When any encoding has trendlines, each merged plot name gets an Overlay
                    // entry right after its Series entry. For example, merge ["a","b"] yields
                    // a/Series, a/Overlay, b/Series, b/Overlay.
                    var useAggregatedLegend = HasSeriesOffset();
                    legendOption.merge = new List<IMergeLegendTypeOption>();
                    for (int i = 0; i < merge.Count; i++)
                    {
                        legendOption.merge.Add(new _MergeLegendTypeOption
                        {
                            plotName = merge[i],
                            type = LegendType.Series,
                        });
                        if (useAggregatedLegend)
                        {
                            legendOption.merge.Add(new _MergeLegendTypeOption
                            {
                                plotName = merge[i],
                                type = LegendType.Overlay, // "AggregatedSeries" (trendline entries): the engine draws trendlines as overlays
                            });
                        }
                    }

                    // Names from mergeSortOrder are appended after all the merge names, following
                    // the same pairing. A name that appears in both lists is added twice.
                    for (int i = 0; i < mergeSortOrder.Count; i++)
                    {
                        legendOption.merge.Add(new _MergeLegendTypeOption
                        {
                            plotName = mergeSortOrder[i],
                            type = LegendType.Series,
                        });
                        if (useAggregatedLegend)
                        {
                            legendOption.merge.Add(new _MergeLegendTypeOption
                            {
                                plotName = mergeSortOrder[i],
                                type = LegendType.Overlay, // "AggregatedSeries" (trendline entries): the engine draws trendlines as overlays
                            });
                        }
                    }

                    legends.Add(legendOption);
                    // The series legend always comes first in the legends list; a size legend may
                    // follow it.
                    plotAreaOption.legends = legends;

                    // One size legend is added for the first bubble encoding. The break keeps
                    // it to one even when several bubble series exist.
                    foreach (var series in encodings)
                    {
                        if (Drawing.ChartTypeHelper.IsBubbleType(series.ChartType))
                        {
                            plotAreaOption.legends.Add(new _LegendOption
                            {
                                title = "",
                                type = LegendType.Size,
                                position = LegendPosition.Bottom,
                            });
                            break;
                        }
                    }
                }

                // Margins from categoryAxisModel are fractions. Left and top are used as they are,
                // while right and bottom are turned into extents. For example, left 0.1 and right
                // 0.8 give 1 - 0.1 - 0.8 = 0.1. A right or bottom of zero stays zero.
                if (categoryAxisModel is not null)
                {
                    plotAreaOption.plotsMargin = new _MarginOption();
                    var left = categoryAxisModel.LineStyle is not null ? categoryAxisModel.LineStyle.Number : 0;
                    var top = categoryAxisModel.BarStyle is not null ? categoryAxisModel.BarStyle.Number : 0;
                    var right = categoryAxisModel.Ribbon is not null ? categoryAxisModel.Ribbon.Number : 0;
                    var bottom = categoryAxisModel.Shadow is not null ? categoryAxisModel.Shadow.Number : 0;
                    plotAreaOption.plotsMargin.left = left;
                    plotAreaOption.plotsMargin.top = top;
                    plotAreaOption.plotsMargin.right = right == 0 ? 0 : 1 - left - right;
                    plotAreaOption.plotsMargin.bottom = bottom == 0 ? 0 : 1 - top - bottom;
                    // Extra bottom room is reserved only when the first axis is a category axis,
                    // so its labels have space.
                    if (axisOptions is not null && axisOptions.Count > 0 && axisOptions[0].type == AxisType.Category)
                    {
                        var textStyle = axisOptions[0].textStyle;
                        if (textStyle is not null && textStyle.fontFamily is not null && textStyle.fontSize is not null)
                        {
                            // The font size text is parsed with the invariant culture. The font's
                            // line gap is divided by chartScale so it matches the fractional
                            // margin units.
                            double fontSize = chartContext.Workbook.FontMetrics.MeasureFontHeight(
                                textStyle.fontFamily, double.Parse(textStyle.fontSize, System.Globalization.CultureInfo.InvariantCulture),
                                false, false).FontLineGap;
                            plotAreaOption.plotsMargin.bottom += fontSize / chartScale;
                        }

                        var labelStyle = axisOptions[0].labelStyle;
                        if (labelStyle is not null && labelStyle.padding is not null)
                        {
                            // The label padding's top plus bottom is converted from points to
                            // pixels and then scaled to the same fractional units.
                            double padding = FormulaUtil.PointsToPixels((labelStyle.padding.top).value + labelStyle.padding.bottom.value, -1);
                            plotAreaOption.plotsMargin.bottom += padding / chartScale;
                        }
                    }

                    // A radar chart with a shown category axis keeps at least a 0.1 bottom margin,
                    // whatever the sums above produced.
                    if (Drawing.ChartTypeHelper.IsRadarType(plot.Extension.ChartKind) && axisOptions.Count > 0 && axisOptions[0] is not null && axisOptions[0].type == AxisType.Category)
                    {
                        if (axisOptions[0].position is not AxisPosition.None)
                        {
                            plotAreaOption.plotsMargin.bottom = Math.Max(plotAreaOption.plotsMargin.bottom, 0.1);
                        }
                    }
                }
                else
                {
                    // Without a category axis model, padding replaces margins and depends on
                    // whether a titled header exists.
                    plotAreaOption.padding = GetPlotPadding(chartModel, axisOptions, thereIsHeader);
                    options.Add(plotAreaOption.padding);
                }

                config.plotAreas.Add(plotAreaOption);
            }

            // Pie and sunburst charts get a bar width of 0.85 whether or not a plot area was
            // built.
            if (Drawing.ChartTypeHelper.IsPieType(chartModel.ChartKind) || chartModel.ChartKind == Drawing.ChartType.Sunburst)
            {
                config.bar.width = 0.85;
            }

            // For funnels, the width set by the pie and sunburst branch does not apply, and the
            // caller's ratio becomes the bar width.
            if (Drawing.ChartTypeHelper.IsFunnel(chartModel.ChartKind))
            {
                config.bar.funnelType = FunnelType.Sloped; // "YSpace": Sloped builds _BarFunnelPointView, the one funnel view that reads bar.width (set next)
                config.bar.width = subChartDecreseRatio;
            }

            return config;
        }

        /// <summary>
        /// Returns true as soon as any encoding has at least one trendline. With no encodings, or
        /// only empty or null trendline lists, it returns false.
        /// </summary>
        private bool HasSeriesOffset()
        {
            foreach (var series in encodings)
            {
                if (series.Trendlines is not null && series.Trendlines.Count > 0)
                    return true;
            }

            return false;
        }
        /// <summary>
        /// Automatic colours become "transparent" here; every other colour type is passed to the
        /// shared helper along with the font, legend and label flags.
        /// </summary>
        private string ToCssColor(Drawing.IColorFormat color, bool isFont, bool isLegend = false, bool isLabel = false)
        {
            if (color.ColorType == Drawing.SolidColorType.Automatic)
                return "transparent";
            return Drawing.ChartTypeHelper.ToCssColor(color, isFont, isLegend, isLabel);
        }
    }
}
