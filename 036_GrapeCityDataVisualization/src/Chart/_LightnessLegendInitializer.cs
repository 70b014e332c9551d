/*
 * Sets the numeric range of a lightness legend. It gathers point views through the default
 * built-in data points policy and reads each point's aggregated value for the legend field. It
 * tracks the minimum and maximum, skipping null and NaN values. These are then rounded outward to
 * bounds that fall on a 1, 2 or 5 times a power of ten step, and stored on the legend model.
 * _apply then hands the plot area view to the adopter.
 */
using System;
using System.Collections.Generic;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;
using Math = GrapeCity.DataVisualization.TypeScript.Math;

namespace GrapeCity.DataVisualization.Chart
{
    public class _LightnessLegendInitializer : _LegendInitializer<_LightnessLegendDataModel, _NumbericLegendEncodingDefinition>
    {
        public _LightnessLegendInitializer(
            IPlotAreaView plotAreaView,
            _LightnessLegendDataModel legend,
            _NumbericLegendEncodingDefinition definition)
            : base(plotAreaView, legend, definition) { }

        protected override void _setUp()
        {
            PluginCollection pluginCollection = _plotAreaView._getDefinition()._pluginCollection;
            var plugins = _plotAreaView._getDefinition()._plotAreaOption.plugins;
            List<IPointView> points = _BuildInLegendDataPointsPolicyBuilderCollection._defaultBuildInLegendDataPointsPolicyBuilders()._dataPointsPolicy(_legend, plugins, pluginCollection)._getPointViews(_plotAreaView, _legend);

            // Opposite extremes, so the first valid value replaces both.
            double minValue = Double.MaxValue;
            double maxValue = Double.MinValue;
            foreach (var p in points)
            {
                double? v = p._getAggregateValue(_definition._fieldDefinition()._dataField, _definition._aggregate());
                if (v != null && !Functions.isNaN(v))
                {
                    if (minValue > v)
                    {
                        minValue = (double)v;
                    }
                    if (maxValue < v)
                    {
                        maxValue = (double)v;
                    }
                }
            }

            // The point count serves as the tick count.
            var minMax = _getNiceMinMax(minValue, maxValue, points.Count);
            _legend._maximum = minMax[1];
            _legend._minimum = minMax[0];
        }

        /// <summary>
        /// Example: start 3, end 47, tickCount 4. The step is 10, so floor(0.3)*10 = 0 and
        /// ceil(4.7)*10 = 50, giving [0, 50].
        /// </summary>
        private List<double> _getNiceMinMax(double start, double end, double tickCount)
        {
            var tickRange = _getTickRange(start, end, tickCount);
            var y1 = Math.floor(start / tickRange) * tickRange;
            var y2 = Math.ceil(end / tickRange) * tickRange;
            // Equal bounds are widened by one step on each side. For example, 5 and 5 with step 5
            // become [0, 10].
            if (y1 == y2)
            {
                return new List<double>() { y1 - tickRange, y2 + tickRange };
            }
            else
            {
                return new List<double>() { y1, y2 };
            }
        }

        private double _getTickRange(double start, double end, double tickCount)
        {
            var delta = (end - start) / tickCount;
            if (delta == 0)
            {
                // With zero spread, the step is sized from the value itself. For example, 5 gives
                // a power of 1.
                delta = end;
            }
            var tickRange = Math.pow(10, Math.floor(Math.log(delta) / Math.LN10));

            double err = delta / tickRange;

            // The thresholds are the geometric midpoints between 5 and 10, 2 and 5, and 1 and 2.
            // The step therefore becomes whichever of 10, 5, 2 or 1 times the power is nearest to
            // delta on a log scale.
            if (err >= Math.sqrt(50)) tickRange *= 10;
            else if (err >= Math.sqrt(10)) tickRange *= 5;
            else if (err >= Math.sqrt(2)) tickRange *= 2;

            return tickRange;
        }

        protected override void _apply()
        {
            _adopterApply(_plotAreaView);
        }
    }
}
