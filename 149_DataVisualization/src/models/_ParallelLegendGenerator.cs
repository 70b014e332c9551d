/*
 * Builds the color, size and shape legends for parallel plots and writes the resulting styles back
 * onto their points and series. Generate makes four passes in a fixed order: it registers each
 * plot's legend definitions with the plot legend manager, feeds every point's field value into the
 * matching legends, lets each distinct legend assign its colors, sizes or shapes once, and then
 * looks up each point's legend item to copy color, shape and size onto the point. All legend state
 * lives in the shared manager, and each pass finds the legends again from the plot's definition
 * and legend type.
 */
using DataVisualization.options;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DataVisualization.models
{
    internal class _ParallelLegendGenerator : _LegendGenerator
    {
        public _ParallelLegendGenerator(_PlotLegendManager plotLegendManager, _PlotAreaLegendManager plotAreaLegendManager) : base(plotLegendManager, plotAreaLegendManager)
        {
        }

        /// <summary>
        /// Casts each plot to _ParallelPlot with as and hands the list to Generate; the cast list
        /// keeps the same order and count.
        /// </summary>
        public override void _generate(List<_PlotData> plots)
        {
            var selectedPlots = plots.Select(i => i as _ParallelPlot).ToList();

            this.Generate(selectedPlots);
        }

        public void Generate(List<_ParallelPlot> plots)
        {
            // Every pass goes through this one manager, which holds the legends between passes.
            var plotLegendManager = this._plotLegendManager();

            // Pass one registers each plot's color, size and shape definitions before any lookup
            // below, so the later _findLegend calls have legends to return.
            foreach (var plot in plots)
            {
                plotLegendManager._apply(plot._colorDefinition(), LegendType.Color);
                plotLegendManager._apply(plot._sizeDefinition(), LegendType.Size);
                plotLegendManager._apply(plot._shapeDefinition(), LegendType.Shape);
            }

            // Pass two collects values: for each point, the field named by the legend's definition
            // turns the point's items into one value, and that value is added to the legend. All
            // plots finish this pass before any legend assigns styles in pass three, so a legend
            // shared by several plots holds values from all of them first.
            foreach (var plot in plots)
            {
                var colorLegend = plotLegendManager._findLegend(plot._colorDefinition(), LegendType.Color);
                var sizeLegend = plotLegendManager._findLegend(plot._sizeDefinition(), LegendType.Size);
                var shapeLegend = plotLegendManager._findLegend(plot._shapeDefinition(), LegendType.Shape);

                foreach (var series in plot._seriesList())
                {
                    foreach (var point in series._points())
                    {
                        if (colorLegend != null)
                        {
                            // A range legend carries its definition as a MultiType holding either
                            // an itemized range or a bin itemized range definition; IsType picks
                            // which one to unwrap, and any other content adds nothing.
                            if (colorLegend is _ItemizedRangePointLegend)
                            {
                                var legend = colorLegend as _ItemizedRangePointLegend;
                                if (legend._definition().IsType<_ItemizedRangeLegendDefinition>())
                                {
                                    legend._add(legend._definition().GetValue<_ItemizedRangeLegendDefinition>()._fieldDefinition()._field()._toItem(point._items()));
                                }
                                else if (legend._definition().IsType<_BinItemizedRangeLegendDefinition>())
                                {
                                    legend._add(legend._definition().GetValue<_BinItemizedRangeLegendDefinition>()._fieldDefinition()._field()._toItem(point._items()));
                                }
                            }
                            else if (colorLegend is _ItemizedValuePointLegend)
                            {
                                // A value legend exposes its definition directly, so no type check
                                // is needed before reading its field.
                                var legend = colorLegend as _ItemizedValuePointLegend;
                                legend._add(legend.Definition()._fieldDefinition()._field()._toItem(point._items()));
                            }
                        }
                        // Shape legends are handled only as value legends and size legends only as
                        // range legends; any other legend kind for these types is passed over.
                        if (shapeLegend != null)
                        {
                            if (shapeLegend is _ItemizedValuePointLegend)
                            {
                                var legend = shapeLegend as _ItemizedValuePointLegend;
                                legend._add(legend.Definition()._fieldDefinition()._field()._toItem(point._items()));
                            }
                        }
                        if (sizeLegend != null)
                        {
                            if (sizeLegend is _ItemizedRangePointLegend)
                            {
                                var legend = sizeLegend as _ItemizedRangePointLegend;
                                if (legend._definition().IsType<_ItemizedRangeLegendDefinition>())
                                {
                                    legend._add(legend._definition().GetValue<_ItemizedRangeLegendDefinition>()._fieldDefinition()._field()._toItem(point._items()));
                                }
                                else if (legend._definition().IsType<_BinItemizedRangeLegendDefinition>())
                                {
                                    legend._add(legend._definition().GetValue<_BinItemizedRangeLegendDefinition>()._fieldDefinition()._field()._toItem(point._items()));
                                }
                            }
                        }
                    }
                }
            }

            // Pass three: these lists record the legends already handled, so a legend shared by
            // two plots gets _applyColor, _applySize or _applyShape called once rather than once
            // per plot. IndexOf finds a legend already in the list by equality.
            var colorLegends = new List<_Legend>();
            var sizeLegends = new List<_Legend>();
            var shapeLegends = new List<_Legend>();

            foreach (var plot in plots)
            {
                var colorLegend = plotLegendManager._findLegend(plot._colorDefinition(), LegendType.Color);
                if (colorLegend != null && colorLegends.IndexOf(colorLegend) == -1)
                {
                    if (colorLegend is _ItemizedRangePointLegend)
                    {
                        var legend = colorLegend as _ItemizedRangePointLegend;
                        legend._applyColor();
                    }
                    else if (colorLegend is _ItemizedValuePointLegend)
                    {
                        var legend = colorLegend as _ItemizedValuePointLegend;
                        legend._applyColor();
                    }
                    // Added even when it is neither kind, so it is not visited again for a later
                    // plot.
                    colorLegends.Add(colorLegend);
                }

                var sizeLegend = plotLegendManager._findLegend(plot._sizeDefinition(), LegendType.Size);
                if (sizeLegend != null && sizeLegends.IndexOf(sizeLegend) == -1)
                {
                    if (sizeLegend is _ItemizedRangePointLegend)
                    {
                        var legend = sizeLegend as _ItemizedRangePointLegend;
                        legend._applySize();
                    }
                    sizeLegends.Add(sizeLegend);
                }

                var shapeLegend = plotLegendManager._findLegend(plot._shapeDefinition(), LegendType.Shape);
                if (shapeLegend != null && shapeLegends.IndexOf(shapeLegend) == -1)
                {
                    if (shapeLegend is _ItemizedValuePointLegend)
                    {
                        var legend = shapeLegend as _ItemizedValuePointLegend;
                        legend._applyShape();
                    }
                    shapeLegends.Add(shapeLegend);
                }
            }

            // Pass four looks each point's value up again in the now styled legends and copies the
            // matched item's color, shape or size onto the point; a point with no matching item
            // keeps its previous value.
            foreach (var plot in plots)
            {
                var seriesList = plot._seriesList();
                var colorLegend = plotLegendManager._findLegend(plot._colorDefinition(), LegendType.Color);
                var sizeLegend = plotLegendManager._findLegend(plot._sizeDefinition(), LegendType.Size);
                var shapeLegend = plotLegendManager._findLegend(plot._shapeDefinition(), LegendType.Shape);

                foreach (var series in seriesList)
                {
                    // The series color stays set only while every colored point shares one color.
                    // For example, red, red gives red, but red, blue resets it to null. A later
                    // red after that leaves it null.
                    string seriesColor = null;
                    bool mixedColor = false;
                    foreach (var point in series._points())
                    {
                        if (colorLegend != null)
                        {
                            // Unwraps the definition the same way as pass two, so the lookup uses
                            // the same field value that was added there.
                            _LegendItem item = null;
                            if (colorLegend is _ItemizedRangePointLegend)
                            {
                                var legend = colorLegend as _ItemizedRangePointLegend;
                                if (legend._definition().IsType<_ItemizedRangeLegendDefinition>())
                                {
                                    item = legend._findLegendItem(legend._definition().GetValue<_ItemizedRangeLegendDefinition>()._fieldDefinition()._field()._toItem(point._items()));
                                }
                                else if (legend._definition().IsType<_BinItemizedRangeLegendDefinition>())
                                {
                                    item = legend._findLegendItem(legend._definition().GetValue<_BinItemizedRangeLegendDefinition>()._fieldDefinition()._field()._toItem(point._items()));
                                }
                            }
                            else if (colorLegend is _ItemizedValuePointLegend)
                            {
                                var legend = colorLegend as _ItemizedValuePointLegend;
                                item = legend._findLegendItem(legend.Definition()._fieldDefinition()._field()._toItem(point._items()));
                            }
                            // Only matched points affect the series color; an unmatched point
                            // neither sets it nor breaks it.
                            if (item != null)
                            {
                                point.color = item._color();

                                if (seriesColor == null && !mixedColor)
                                {
                                    seriesColor = item._color();
                                }
                                else if (seriesColor != null && seriesColor != item._color())
                                {
                                    seriesColor = null;
                                    mixedColor = true;
                                }
                            }
                        }

                        if (shapeLegend != null)
                        {
                            _LegendItem item = null;
                            if (shapeLegend is _ItemizedValuePointLegend)
                            {
                                var legend = shapeLegend as _ItemizedValuePointLegend;
                                item = legend._findLegendItem(legend.Definition()._fieldDefinition()._field()._toItem(point._items()));
                            }
                            if (item != null)
                            {
                                point.shape = item._shape();
                            }
                        }

                        if (sizeLegend != null)
                        {
                            _LegendItem item = null;
                            if (sizeLegend is _ItemizedRangePointLegend)
                            {
                                var legend = sizeLegend as _ItemizedRangePointLegend;
                                if (legend._definition().IsType<_ItemizedRangeLegendDefinition>())
                                {
                                    item = legend._findLegendItem(legend._definition().GetValue<_ItemizedRangeLegendDefinition>()._fieldDefinition()._field()._toItem(point._items()));
                                }
                                else if (legend._definition().IsType<_BinItemizedRangeLegendDefinition>())
                                {
                                    item =legend._findLegendItem(legend._definition().GetValue<_BinItemizedRangeLegendDefinition>()._fieldDefinition()._field()._toItem(point._items()));
                                }
                            }
                            if (item != null)
                            {
                                point.size = item._size();
                            }
                        }
                    }

                    // When colors were mixed or never found, the series keeps the color it already
                    // had instead of being set to null.
                    if(seriesColor!=null)
                    {
                        series.color = seriesColor;
                    }
                }

                // With exactly one series in the plot, its color is handed to every item of every
                // itemized legend in the manager, not only this plot's legends; across several
                // plots, the last single-series plot processed sets it last.
                if(seriesList.Count==1)
                {
                    var seriesColor = seriesList[0].color;
                    var legends = plotLegendManager._legends();
                    foreach (var legend in legends)
                    {
                        if(legend is _ItemizedLegend)
                        {
                            var itemizedLegend = legend as _ItemizedLegend;
                            var items = itemizedLegend._items();
                            foreach (var item in items)
                            {
                                item._seriesColor(seriesColor);
                            }
                        }
                    }
                }
            }
        }
    }
}
