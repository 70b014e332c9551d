/*
 * Assigns legend-driven colours, shapes and sizes to the points and series of Cartesian plots.
 * Generate makes four passes over the same plot list, and each pass finishes for every plot before
 * the next begins. First it registers each plot's colour, size and shape definitions with the
 * shared point legend manager. Next it feeds every point's value into the matching legend, and
 * then each distinct legend assigns its colours, sizes or shapes. Last, it looks each point's
 * value up again to copy the resulting style onto points and series, and the plot-area legend
 * manager records each series and may override its colour.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DataVisualization.models
{
    /// <summary>
    /// Cartesian legend generator; the base class supplies the two legend managers read through
    /// _plotLegendManager() and _plotAreaLegendManager().
    /// </summary>
    class _CartesianLegendGenerator : _LegendGenerator
    {
        public _CartesianLegendGenerator(_PlotLegendManager plotLegendManager, _PlotAreaLegendManager plotAreaLegendManager)
            : base(plotLegendManager, plotAreaLegendManager)
        {
        }

        /// <summary>
        /// Converts the generic plot list with `as`, so the list keeps its length and order and any
        /// entry that is not a _CartesianPlot becomes null.
        /// </summary>
        public override void _generate(List<_PlotData> plots)
        {
            Generate(plots.Select(i => i as _CartesianPlot).ToList());
        }

        /// <summary>
        /// Mutates legends, points and series in place and returns nothing. The gathering pass and
        /// the lookup pass must build the same key from point._items(); if one pass changes how it
        /// derives a key and the other does not, lookups return null and the point keeps its
        /// previous style.
        /// </summary>
        public void Generate(List<_CartesianPlot> plots)
        {
            // One manager instance serves all plots, so a legend registered for one plot is
            // visible to the lookups of every other plot.
            _PlotLegendManager plotLegendManager = _plotLegendManager();
            // Registration runs for every plot first, so that each _findLegend call in the later
            // passes can find the legend registered for its definition.
            foreach (var plot in plots)
            {
                plotLegendManager._apply(plot._colorDefinition(), LegendType.Color);
                plotLegendManager._apply(plot._sizeDefinition(), LegendType.Size);
                plotLegendManager._apply(plot._shapeDefinition(), LegendType.Shape);
            }

            foreach (var plot in plots)
            {
                // Legends are looked up once per plot and reused for all its series and points; a
                // null result means the plot has no legend of that kind, and its points add
                // nothing to it.
                var colorLegend = plotLegendManager._findLegend(plot._colorDefinition(), LegendType.Color);
                var sizeLegend = plotLegendManager._findLegend(plot._sizeDefinition(), LegendType.Size);
                var shapeLegend = plotLegendManager._findLegend(plot._shapeDefinition(), LegendType.Shape);
                foreach (var series in plot._seriesList())
                {
                    foreach (var point in series._points())
                    {
                        if (colorLegend != null)
                        {
                            // Range legends take their key from the definition's field; only
                            // _ItemizedRangeLegendDefinition and _BinItemizedRangeLegendDefinition
                            // are handled, and any other definition throws before a value is
                            // added.
                            if (colorLegend is _ItemizedRangePointLegend itemizedRangePointLegend)
                            {
                                if (itemizedRangePointLegend._definition().IsType<_ItemizedRangeLegendDefinition>())
                                {
                                    var definition = itemizedRangePointLegend._definition().GetValue<_ItemizedRangeLegendDefinition>();
                                    itemizedRangePointLegend._add(definition._fieldDefinition()._field()._toItem(point._items()));
                                }
                                else if (itemizedRangePointLegend._definition().IsType<_BinItemizedRangeLegendDefinition>())
                                {
                                    var definition = itemizedRangePointLegend._definition().GetValue<_BinItemizedRangeLegendDefinition>();
                                    itemizedRangePointLegend._add(definition._fieldDefinition()._field()._toItem(point._items()));
                                }
                                else
                                {
                                    throw new System.Exception("not support.");
                                }

                                if (itemizedRangePointLegend._definition().IsType<_FieldDefinition>())
                                {
                                    var definition = itemizedRangePointLegend._definition().GetValue<_FieldDefinition>();
                                    itemizedRangePointLegend._add(definition._field()._toItem(point._items()));
                                }
                            }
                            else if (colorLegend is _ItemizedValuePointLegend itemizedValuePointLegend)
                            {
                                // Value legends receive the field's item for every point, one call
                                // per point, so repeated values are passed to _add as often as
                                // they occur.
                                itemizedValuePointLegend._add(itemizedValuePointLegend.Definition()._fieldDefinition()._field()._toItem(point._items()));
                            }
                        }
                        // The shape legend is filled only when it is an _ItemizedValuePointLegend;
                        // any other legend kind for shape receives nothing here.
                        if (shapeLegend != null)
                        {
                            if (shapeLegend is _ItemizedValuePointLegend itemizedValuePointLegend)
                            {
                                itemizedValuePointLegend._add(itemizedValuePointLegend.Definition()._fieldDefinition()._field()._toItem(point._items()));
                            }
                        }
                        if (sizeLegend != null)
                        {
                            // Size uses only range legends. When the definition's aggregate is
                            // anything but Aggregate.List, the point's items are reduced to one
                            // value by the field's _aggregate and wrapped in a MultiType; with
                            // List, the raw item from _toItem is added, the same key form that
                            // colour uses.
                            if (sizeLegend is _ItemizedRangePointLegend itemizedRangePointLegend)
                            {
                                if (itemizedRangePointLegend._definition().IsType<_ItemizedRangeLegendDefinition>())
                                {
                                    var definition = itemizedRangePointLegend._definition().GetValue<_ItemizedRangeLegendDefinition>();
                                    if (definition._aggregate != Aggregate.List)
                                    {
                                        itemizedRangePointLegend._add(new MultiType(definition._fieldDefinition()._field()._aggregate(point._items(), definition._aggregate)));
                                    }
                                    else
                                    {
                                        itemizedRangePointLegend._add(definition._fieldDefinition()._field()._toItem(point._items()));
                                    }
                                }
                                else if (itemizedRangePointLegend._definition().IsType<_BinItemizedRangeLegendDefinition>())
                                {
                                    var definition = itemizedRangePointLegend._definition().GetValue<_BinItemizedRangeLegendDefinition>();
                                    if (definition._aggregate != Aggregate.List)
                                    {
                                        itemizedRangePointLegend._add(new MultiType(definition._fieldDefinition()._field()._aggregate(point._items(), definition._aggregate)));
                                    }
                                    else
                                    {
                                        itemizedRangePointLegend._add(definition._fieldDefinition()._field()._toItem(point._items()));
                                    }
                                }
                                else
                                {
                                    throw new System.Exception("not support.");
                                }
                            }
                        }
                    }
                }
            }

            // These lists hold legends already processed, so a legend shared by several plots has
            // its colours, sizes or shapes applied once; IndexOf uses the default equality
            // comparer for _Legend.
            var colorLegends = new List<_Legend>();
            var sizeLegends = new List<_Legend>();
            var shapeLegends = new List<_Legend>();
            // Applying runs only after every plot's points were added in the previous pass, so
            // each legend assigns its styles from the full set of values of all plots that share
            // it.
            foreach (var plot in plots)
            {
                var colorLegend = plotLegendManager._findLegend(plot._colorDefinition(), LegendType.Color);
                if (colorLegend != null && colorLegends.IndexOf(colorLegend) == -1)
                {
                    if (colorLegend is _ItemizedRangePointLegend itemizedRangePointLegend)
                    {
                        itemizedRangePointLegend._applyColor();
                    }
                    else if (colorLegend is _ItemizedValuePointLegend itemizedValuePointLegend)
                    {
                        itemizedValuePointLegend._applyColor();
                    }
                    colorLegends.Add(colorLegend);
                }

                var sizeLegend = plotLegendManager._findLegend(plot._sizeDefinition(), LegendType.Size);
                if (sizeLegend != null && sizeLegends.IndexOf(sizeLegend) == -1)
                {
                    if (sizeLegend is _ItemizedRangePointLegend itemizedRangePointLegend)
                    {
                        itemizedRangePointLegend._applySize();
                    }
                    sizeLegends.Add(sizeLegend);
                }

                var shapeLegend = plotLegendManager._findLegend(plot._shapeDefinition(), LegendType.Shape);
                if (shapeLegend != null && shapeLegends.IndexOf(shapeLegend) == -1)
                {
                    if (shapeLegend is _ItemizedValuePointLegend itemizedValuePointLegend)
                    {
                        itemizedValuePointLegend._applyShape();
                    }
                    shapeLegends.Add(shapeLegend);
                }
            }

            // Final pass: each point's key is rebuilt exactly as in the gathering pass and looked
            // up, and the matching legend item's colour, shape and size are copied onto the point.
            var plotAreaLegendManager = _plotAreaLegendManager();
            foreach (var plot in plots)
            {
                // Set only when the colour definition is a _ValuesNameLegendDefinition; whether it
                // is set is passed to _applySeries as a flag for each series of this plot.
                _ValuesNameLegendDefinition nameLegendDefinition = null;
                _LegendDefinition legendDefinition = plot._colorDefinition();
                if (legendDefinition != null)
                {
                    if (legendDefinition is _ValuesNameLegendDefinition valuesNameLegendDefinition)
                    {
                        nameLegendDefinition = valuesNameLegendDefinition;
                    }
                }

                var seriesList = plot._seriesList();
                var colorLegend = plotLegendManager._findLegend(plot._colorDefinition(), LegendType.Color);
                var sizeLegend = plotLegendManager._findLegend(plot._sizeDefinition(), LegendType.Size);
                var shapeLegend = plotLegendManager._findLegend(plot._shapeDefinition(), LegendType.Shape);
                foreach (var series in seriesList)
                {
                    // color holds the one colour shared by all matched points of the series and
                    // becomes the series colour only if no two matched points differed. Red, red
                    // gives red; a point with no legend item is skipped and does not break the
                    // run, so red, unmatched, red also gives red.
                    string color = null;
                    bool colorMixed = false;
                    foreach (var point in series._points())
                    {
                        if (colorLegend != null)
                        {
                            _LegendItem legendItem = null;
                            if (colorLegend is _ItemizedRangePointLegend itemizedRangePointLegend)
                            {
                                if (itemizedRangePointLegend._definition().IsType<_ItemizedRangeLegendDefinition>())
                                {
                                    var definition = itemizedRangePointLegend._definition().GetValue<_ItemizedRangeLegendDefinition>();
                                    legendItem = itemizedRangePointLegend._findLegendItem(definition._fieldDefinition()._field()._toItem(point._items()));
                                }
                                else if (itemizedRangePointLegend._definition().IsType<_BinItemizedRangeLegendDefinition>())
                                {
                                    var definition = itemizedRangePointLegend._definition().GetValue<_BinItemizedRangeLegendDefinition>();
                                    legendItem = itemizedRangePointLegend._findLegendItem(definition._fieldDefinition()._field()._toItem(point._items()));
                                }
                                else
                                {
                                    throw new System.Exception("not support.");
                                }
                            }
                            else if (colorLegend is _ItemizedValuePointLegend itemizedValuePointLegend)
                            {
                                legendItem = itemizedValuePointLegend._findLegendItem(itemizedValuePointLegend.Definition()._fieldDefinition()._field()._toItem(point._items()));
                            }
                            // When no legend item matches, the point keeps whatever colour it
                            // already had.
                            if (legendItem != null)
                            {
                                point.color = legendItem._color();
                                if (color == null && !colorMixed)
                                {
                                    color = legendItem._color();
                                }
                                else if (color != legendItem._color())
                                {
                                    // From here it stays null for the rest of the series, even
                                    // when a later point matches the first colour again. Red,
                                    // blue, red leaves it null.
                                    colorMixed = true;
                                    color = null;
                                }
                            }
                        }

                        if (shapeLegend != null)
                        {
                            _LegendItem legendItem = null;
                            if (shapeLegend is _ItemizedValuePointLegend itemizedValuePointLegend)
                            {
                                legendItem = itemizedValuePointLegend._findLegendItem(itemizedValuePointLegend.Definition()._fieldDefinition()._field()._toItem(point._items()));
                            }
                            if (legendItem != null)
                            {
                                point.shape = legendItem._shape();
                            }
                        }

                        // The size lookup mirrors the size gathering above, aggregate branch
                        // included, so both passes produce the same key for a point.
                        if (sizeLegend != null)
                        {
                            _LegendItem legendItem = null;
                            if (sizeLegend is _ItemizedRangePointLegend itemizedRangePointLegend)
                            {
                                if (itemizedRangePointLegend._definition().IsType<_ItemizedRangeLegendDefinition>())
                                {
                                    var definition = itemizedRangePointLegend._definition().GetValue<_ItemizedRangeLegendDefinition>();
                                    if (definition._aggregate != Aggregate.List)
                                    {
                                        legendItem = itemizedRangePointLegend._findLegendItem(new MultiType(definition._fieldDefinition()._field()._aggregate(point._items(), definition._aggregate)));
                                    }
                                    else
                                    {
                                        legendItem = itemizedRangePointLegend._findLegendItem(definition._fieldDefinition()._field()._toItem(point._items()));
                                    }
                                }
                                else if (itemizedRangePointLegend._definition().IsType<_BinItemizedRangeLegendDefinition>())
                                {
                                    var definition = itemizedRangePointLegend._definition().GetValue<_BinItemizedRangeLegendDefinition>();
                                    if (definition._aggregate != Aggregate.List)
                                    {
                                        legendItem = itemizedRangePointLegend._findLegendItem(new MultiType(definition._fieldDefinition()._field()._aggregate(point._items(), definition._aggregate)));
                                    }
                                    else
                                    {
                                        legendItem = itemizedRangePointLegend._findLegendItem(definition._fieldDefinition()._field()._toItem(point._items()));
                                    }
                                }
                                else
                                {
                                    throw new System.Exception("not support.");
                                }
                            }
                            if (legendItem != null)
                            {
                                point.size = legendItem._size();
                            }
                        }
                    }

                    // Only a single uniform colour is copied to the series; a mixed series, or one
                    // with no colour legend, keeps its existing colour at this step.
                    if (color != null)
                    {
                        series.color = color;
                    }
                    // The series is registered with the plot-area legend manager before its series
                    // legend item is looked up, and a found item's colour overrides the colour
                    // derived from the points.
                    plotAreaLegendManager._applySeries(series, nameLegendDefinition != null);
                    {
                        var legendItem = plotAreaLegendManager._findSeriesLegendItem(series);
                        if (legendItem != null)
                        {
                            series.color = legendItem._color();
                        }

                        {
                            var dimension = series._detailDimension();
                            // When the series' detail dimension uses the same field as the shape
                            // legend, the shape item for that dimension's key takes the series
                            // colour. This needs a series colour, a detail dimension and a shape
                            // legend that is an _ItemizedValuePointLegend.
                            if (series.color != null && dimension != null && shapeLegend != null)
                            {
                                if (shapeLegend is _ItemizedValuePointLegend itemizedValuePointLegend && dimension._definition()._fieldDefinition._field()._equals(itemizedValuePointLegend.Definition()._fieldDefinition()._field()))
                                {
                                    var key = dimension._key();
                                    var keyLegendItem = itemizedValuePointLegend._findLegendItem(key);
                                    if (keyLegendItem != null)
                                    {
                                        keyLegendItem._color(series.color);
                                    }
                                }
                            }
                        }
                    }
                }

                // With exactly one series, every item of every _ItemizedLegend in the shared
                // manager gets that series' colour, which may be null. Because the manager is
                // shared, this also reaches legends of other plots, and a later single-series plot
                // overwrites the colour again.
                if (seriesList.Count == 1)
                {
                    var color = seriesList[0].color;
                    foreach (var legend in plotLegendManager._legends())
                    {
                        if (legend is _ItemizedLegend itemizedLegend)
                        {
                            foreach (var item in itemizedLegend._items())
                            {
                                item._seriesColor(color);
                            }
                        }
                    }
                }
            }
        }
    }
}
