/*
 * Applies a legend's encodings to the parallel plot views of a plot area. _apply picks one branch
 * by the legend's model kind: itemized, linear size, linear lightness or plain linear colour. Each
 * branch walks the related plot views, skips any that are not parallel, and writes legend colour,
 * shape, size or lightness onto individual point views. Afterwards, whichever branch ran, a legend
 * that exposes a colour legend with a colour iterator passes its related plot views to
 * _ParallelLegendAdopterColorProcessor. That processor fills in series that still have no colour
 * from the iterator.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public class _ParallelLegendAdopter : ILegendAdopter
    {
        /// <summary>
        /// The else-if chain hands a legend to its first matching interface only. If the size and
        /// lightness models also implement ILinearLegendDataModel, moving the generic linear check
        /// above them would send them down the colour path.
        /// </summary>
        public void _apply(IPlotAreaView plotAreaView, ILegendDataModel legend)
        {
            if (legend is IDataPointItemizedLegendDataModel)
            {
                var itemized = legend as IDataPointItemizedLegendDataModel;
                var plotViews = itemized._findRelatedPlotViews(plotAreaView);
                foreach (var plotView in plotViews)
                {
                    if (plotView is IParallelPlotView)
                    {
                        _processItemizedLegend(plotView as IParallelPlotView, itemized);
                    }
                }
            }
            else if (legend is ILinearSizeLegendDataModel)
            {
                var sizeLegend = legend as ILinearSizeLegendDataModel;
                var plotViews = sizeLegend._findRelatedPlotViews(plotAreaView);
                foreach (var plotView in plotViews)
                {
                    if (plotView is IParallelPlotView)
                    {
                        _processSizeLinearLegend(plotAreaView._getDefinition(), plotView as IParallelPlotView, sizeLegend);
                    }
                }
            }
            else if (legend is ILinearLightnessLegendDataModel)
            {
                var lightnessLegend = legend as ILinearLightnessLegendDataModel;
                var plotViews = legend._findRelatedPlotViews(plotAreaView);
                foreach (var plotView in plotViews)
                {
                    if (plotView is IParallelPlotView)
                    {
                        _processLightnessLinearLegend(plotAreaView._getDefinition(), plotView as IParallelPlotView, lightnessLegend);
                    }
                }
            }
            else if (legend is ILinearLegendDataModel)
            {
                var linearLegend = legend as ILinearLegendDataModel;
                var plotViews = linearLegend._findRelatedPlotViews(plotAreaView);
                foreach (var plotView in plotViews)
                {
                    if (plotView is IParallelPlotView)
                    {
                        _processColorLinearLegend(plotAreaView._getDefinition(), plotView as IParallelPlotView, linearLegend);
                    }
                }
            }
            // This must run after the branch above. The colour-linear path gives each series a
            // gradient colour scale, and the processor skips series that have one. Running it
            // first would assign iterator colours to series meant to use the gradient.
            var colorLegend = legend.queryInterface(PropertyName.colorLegend) as IColorLegend;
            if (colorLegend != null)
            {
                var colorIterator = colorLegend._getColorIterator(plotAreaView);
                // Without an iterator, series that lack a colour are left as they are here.
                if (colorIterator != null)
                {
                    new _ParallelLegendAdopterColorProcessor(colorIterator).
                        _execute(legend._findRelatedPlotViews(plotAreaView));
                }
            }
        }


        /// <summary>
        /// Reads once which of colour, shape and size the legend encodes. For each itemized point
        /// item, it then looks up the point views registered under that item's data point key and
        /// sets only the encoded properties. Items of other kinds are ignored.
        /// </summary>
        private void _processItemizedLegend(IParallelPlotView parallelPlotView,
                                            IDataPointItemizedLegendDataModel dataPointItemizedLegend)
        {
            bool processColor = _LegendUtility._isType(dataPointItemizedLegend, Options.LegendType.Color);
            bool processShape = _LegendUtility._isType(dataPointItemizedLegend, Options.LegendType.Shape);
            bool processSize = _LegendUtility._isType(dataPointItemizedLegend, Options.LegendType.Size);

            foreach (var item in dataPointItemizedLegend._items())
            {
                if (item is IItemizedPointLegendItemDataModel)
                {
                    IItemizedPointLegendItemDataModel itemizedItem = item as IItemizedPointLegendItemDataModel;
                    var pointViews = dataPointItemizedLegend._dataPointKeysMap._get(itemizedItem._dataPointKey());
                    // A null result means no point views carry this key, so the item changes
                    // nothing.
                    if (pointViews != null)
                    {
                        foreach (var pointView in pointViews)
                        {
                            if (processColor)
                            {
                                pointView._setLegendColor(itemizedItem._color());
                            }
                            if (processShape)
                            {
                                pointView._setLegendShape(itemizedItem._shape);
                            }

                            if (processSize)
                            {
                                pointView._setLegendSize(itemizedItem._size);
                            }
                        }

                    }
                }
            }
        }
        /// <summary>
        /// Acts only when the legend encodes colour. Every series receives the legend's linear
        /// scale as its gradient colour scale, and every point in it receives a legend colour
        /// derived from the point's value.
        /// </summary>
        private void _processColorLinearLegend(IPlotAreaDefinition plotAreaDefinition,
                                                        IParallelPlotView parallelPlotView,
                                                        ILinearLegendDataModel linearLegend)
        {
            double? value = null;
            IColor color = null;
            bool processColor = _LegendUtility._isType(linearLegend, Options.LegendType.Color);
            if (processColor)
            {
                var series = parallelPlotView._getParallelSeriesViews();
                foreach (var item in series)
                {
                    //gradient color in SVG share same gradient instance, change colorScale will affect other instance
                    item._getParallelSeriesDataModel()._setGradientColorScale(linearLegend._linearScale());
                    var points = item._getParallelPointViews();
                    for (var index = 0; index < points.Length; index++)
                    {
                        var point = points[index];
                        value = point._getValue()._value();
                        if (color != null)
                        {
                            color = linearLegend._getColorProvider()._colorWithValue(value);
                        }
                        else
                        {
                            color = linearLegend._getColorByPoint(point);
                        }
                        point._setLegendColor(color);
                    }
                }
            }
        }

        /// <summary>
        /// For a size-type legend, asks the legend for a size for each point across all series.
        /// Points for which it returns null keep whatever legend size they already had.
        /// </summary>
        private void _processSizeLinearLegend(IPlotAreaDefinition plotAreaDefinition,
                                           IParallelPlotView parallelPlotView,
                                           ILinearSizeLegendDataModel linearLegend)
        {
            if (_LegendUtility._isType(linearLegend, Options.LegendType.Size))
            {
                var series = parallelPlotView._getParallelSeriesViews();
                for (var i = 0; i < series.Length; i++)
                {
                    var points = series[i]._getParallelPointViews();
                    for (var j = 0; j < points.Length; j++)
                    {
                        var point = points[j];
                        var size = linearLegend._getSizeByPoint(point);
                        if (size.HasValue)
                        {
                            point._setLegendSize(size);
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Works like the size path, but for lightness. Points whose lightness comes back null are
        /// left untouched.
        /// </summary>
        private void _processLightnessLinearLegend(IPlotAreaDefinition plotAreaDefinition,
                                                        IParallelPlotView parallelPlotView,
                                                        ILinearLightnessLegendDataModel linearLegend)
        {
            if (_LegendUtility._isType(linearLegend, Options.LegendType.Lightness))
            {
                var series = parallelPlotView._getParallelSeriesViews();
                for (var i = 0; i < series.Length; i++)
                {
                    var points = series[i]._getParallelPointViews();
                    for (var j = 0; j < points.Length; j++)
                    {
                        var point = points[j];
                        var lightness = linearLegend._getLightnessByPoint(point);
                        if (lightness.HasValue)
                        {
                            point._setLegendLightness(lightness);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Assigns iterator colours to parallel series that have neither an explicit colour nor a
    /// gradient colour scale. _apply creates a new instance for each call, so the colour map is
    /// shared only among the plot views passed to that one _execute.
    /// </summary>
    class _ParallelLegendAdopterColorProcessor
    {
        private readonly IColorIterator _colorIterator;
        /// <summary>
        /// Remembers the colour drawn for each aggregate key so that series with the same key share
        /// a single colour.
        /// </summary>
        private readonly _Map<string, IColor> _dataIdentifierColorMap;

        public _ParallelLegendAdopterColorProcessor(IColorIterator colorIterator)
        {
            _dataIdentifierColorMap = new _Map<string, IColor>();
            _colorIterator = colorIterator;
        }
        public void _execute(List<IPlotView> plotViews)
        {
            foreach (var plotView in plotViews)
            {
                if (!(plotView is IParallelPlotView))
                {
                    continue;
                }
                var seriesViews = (plotView as IParallelPlotView)._getParallelSeriesViews();
                for (int i = 0; i < seriesViews.Length; i++)
                {
                    var view = seriesViews[i];
                    var dataModel = view._getParallelSeriesDataModel();
                    if (view.color == null && dataModel._getGradientColorScale() == null)
                    {
                        var identifier = dataModel._getValueDefinition();
                        // Aggregate encodings group series by detail key followed by identifier.
                        // For example, two series with detail key "A" and identifier "sum" both
                        // map to "Asum" and share the colour drawn for the first of them. Every
                        // other encoding draws a fresh colour for each series.
                        if (identifier is IAggregateValueEncodingDefinition)
                        {
                            var detailValue = dataModel._getDetailValue();
                            var key = detailValue != null
                                       && detailValue._key() != null
                                       ? detailValue._key() + identifier._getIdentifier()
                                       : null;
                            var color = _dataIdentifierColorMap._get(key);
                            if (color == null)
                            {
                                color = _getColor();
                                _dataIdentifierColorMap._set(key, color);
                            }
                            view.color = color;
                        }
                        else
                        {
                            view.color = _getColor();
                        }
                    }
                }
            }
        }

        private IColor _getColor()
        {
            // Each call advances the iterator, so the order in which series are visited decides
            // which colour each one gets.
            return _colorIterator._next(true);
        }
    }
}
