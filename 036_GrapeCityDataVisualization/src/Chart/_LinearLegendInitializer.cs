/*
 * Initializes a continuous colour legend for a numeric field. _setUp scans the data points chosen
 * by the configured data points policy and records the smallest and largest aggregate value on the
 * legend. For ColorStep legends with the gradient enabled, _apply builds colour stops from the
 * gradient palette or the plot's colour iterator. It then runs a linear axis scale over the
 * recorded range to get nice bounds and ticks and feeds these into the legend's linear colour
 * scale. The adopter hook runs for every legend.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;
using static GrapeCity.DataVisualization.TypeScript.Functions;

namespace GrapeCity.DataVisualization.Chart
{
    public class _LinearLegendInitializer : _LegendInitializer<_ColorLinearPointLegendDataModel, _NumbericLegendEncodingDefinition>
    {
        public _LinearLegendInitializer(IPlotAreaView plotAreaView, _ColorLinearPointLegendDataModel legend, _NumbericLegendEncodingDefinition definition) : base(plotAreaView, legend, definition)
        {
        }

        protected override void _setUp()
        {
            var plugins = _plotAreaView._getDefinition()._plotAreaOption.plugins;
            var pluginCollection = _plotAreaView._getDefinition()._pluginCollection;
            var buildInLegendDataPointsPolicyBuilders = _BuildInLegendDataPointsPolicyBuilderCollection._defaultBuildInLegendDataPointsPolicyBuilders();
            // The policy comes from the built-in builders plus any configured plugins, and it
            // decides which point views feed the range.
            var legendDataPointsPolicy = buildInLegendDataPointsPolicyBuilders ._dataPointsPolicy(_legend, plugins, pluginCollection);
            foreach (var pointView in legendDataPointsPolicy._getPointViews(_plotAreaView, _legend))
            {
                double? currentValue = pointView._getAggregateValue(_definition._fieldDefinition()._dataField, _definition._aggregate());
                // Null and NaN aggregates are skipped. The bounds start from whatever __minimum
                // and __maximum already hold, so values 3, NaN, 7 and 1 on empty bounds give a
                // minimum of 1 and a maximum of 7.
                if (currentValue != null && !isNaN(currentValue))
                {
                    if ((double?)_legend.__maximum == null || (double?)_legend.__maximum < (double?)currentValue)
                    {
                        _legend.__maximum = (double?)currentValue;
                    }

                    if ((double?)_legend.__minimum == null || (double?)_legend.__minimum > (double?)currentValue)
                    {
                        _legend.__minimum = (double?)currentValue;
                    }
                }
            }
        }

        protected override void _apply()
        {
            if (_LegendUtility._isType(_legend, LegendType.ColorStep)){
                _setLinearColorScaleFactor(_plotAreaView);
            }
            _adopterApply(_plotAreaView);
        }

        private void _setLinearColorScaleFactor(IPlotAreaView plotAreaView)
        {
            var gradient = _legend._option.gradient;
            // With the gradient off, the bounds stay as raw data values and no ticks or colour
            // stops are set.
            if (!gradient.enabled)
            {
                return;
            }
            var colorStops = new List<IColorStop>(); var palette = gradient.palette;
            if (palette != null && palette.Count > 0)
            {
                // A single palette colour is placed at both 0 and 1 to give a solid fill. With n
                // colours, stop j sits at j/(n-1), so three colours land at 0, 0.5 and 1.
                if (palette.Count == 1)
                {
                    colorStops = new List<IColorStop> { new _ColorStop(palette.@get(0), 0.0), new _ColorStop(palette.@get(0), 1.0) };
                }
                else
                {
                    for (int j = 0; j < palette.Count; j++)
                    {
                        colorStops.push(new _ColorStop(palette.@get(j), (double)j / (palette.Count - 1)));
                    }
                }
            }
            else
            {
                // With no palette, the first CSS colour from the colour iterator is used at both
                // ends.
                colorStops = new List<IColorStop> { new _ColorStop(_getColor(plotAreaView), 0.0), new _ColorStop(_getColor(plotAreaView), 1.0) };
            }
            _updateFillAndTick(colorStops, gradient);
        }

        private string _getColor(IPlotAreaView plotAreaView)
        {
            var colorIterator = _getColorIterator(plotAreaView);
            var color = colorIterator._next();

            // Non-CSS colours are skipped, and null is returned once the iterator returns null.
            while (color != null)
            {
                if (color is _CssColor)
                {
                    return ((_CssColor)color).color;
                }
                color = colorIterator._next();
            }
            return null;
        }

        private void _updateFillAndTick(List<IColorStop> colorStops, GrapeCity.DataVisualization.Options.ILegendGradientOption gradient)
        {
            List<double> range = new List<double> { 0 };
            double? unit = null;
            // The scale only serves to compute nice bounds and ticks, so its range is a single 0.
            _LinearAxisScale scale = new _LinearAxisScale(_YLinearAxisScalePolicy._yLinearAxisScalePolicy, null);

            scale._setDomain(new List<double?> { _legend.__minimum, _legend.__maximum });
            unit = gradient.unit;

            scale._setRange(range);
            // Without a gradient unit, the scale picks its own major unit.
            if (unit != null)
            {
                scale._setMajorUnit(gradient.unit);
            }
            _legend.__maximum = scale.niceMax();
            _legend.__minimum = scale.niceMin();
            List<double> ticks = scale.ticks();
            _legend.__ticks = ticks;
            // One tick gives a domain with only a start, and two or more span the first to the
            // last tick. No ticks leave the domain untouched, while the colour stops are applied
            // in every case.
            if (ticks.Count == 1)
            {
                _legend.__linearScale._updateDomain(ticks.@get(0), null);
            }
            else if (ticks.Count > 1)
            {
                _legend.__linearScale._updateDomain(ticks.@get(0), ticks.@get(ticks.Count-1));
            }
            _legend.__linearScale._updateRange(colorStops);
        }
    }
}
