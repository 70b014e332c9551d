/*
 * Builds the color scale of a linear legend. _setUp scans the point views picked by the built-in
 * legend data-points policy and records the smallest and largest aggregate value over each numeric
 * encoding definition, counting only points of that definition's plot. _apply then turns the
 * gradient palette, or a series palette color, into color stops. It rounds the recorded bounds
 * through a linear axis scale into nice values and ticks, which become the legend scale's domain.
 * _getColorByPoint reads that scale, so it gives meaningful colors only after _setUp and _apply
 * have run.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class _MergedLinearLegendInitializer : _MergedLegendInitializer<_MergedLinearLegendDataModel, _NumbericBaseLegendEncodingDefinition>
    {
        public _MergedLinearLegendInitializer(IPlotAreaView plotAreaView, _MergedLinearLegendDataModel legend, List<_NumbericBaseLegendEncodingDefinition> definition) : base(plotAreaView, legend, definition) { }

        protected override void _setUp()
        {
            PluginCollection pluginCollection = this._plotAreaView._getDefinition()._pluginCollection;
            List<IPointView> listOfPointView = _BuildInLegendDataPointsPolicyBuilderCollection._defaultBuildInLegendDataPointsPolicyBuilders()._dataPointsPolicy(_mergedLegend, this._plotAreaView._getDefinition()._plotAreaOption.plugins, pluginCollection)._getPointViews(this._plotAreaView, this._mergedLegend);
            foreach (_NumbericBaseLegendEncodingDefinition numbericDefinition in this._definitions)
            {
                foreach (IPointView pointView in listOfPointView)
                {
                    // Points whose plot definition differs from the encoding's plot are ignored,
                    // so each definition only measures its own plot.
                    if (pointView._getPlotView()._getDefinition() == numbericDefinition._plotDefinition)
                    {
                        var value = pointView._getAggregateValue(numbericDefinition._fieldDefinition()._dataField, numbericDefinition._aggregate());
                        // Null and NaN values are skipped; if every value is skipped, both bounds
                        // stay null.
                        if (value != null && !Functions.isNaN(value))
                        {
                            // A null bound counts as unset, so the first valid value becomes both
                            // the maximum and the minimum.
                            if (this._mergedLegend.__maximum == null || this._mergedLegend.__maximum < value)
                                this._mergedLegend.__maximum = value;
                            if (this._mergedLegend.__minimum == null || this._mergedLegend.__minimum > value)
                                this._mergedLegend.__minimum = value;
                        }
                    }
                }
            }
        }

        protected override void _apply()
        {
            if (_LegendUtility._isType(this._mergedLegend, Options.LegendType.linear))
                this._applyColor(this._plotAreaView);
            // The adopter step runs for every legend type, not only linear ones.
            this._adopterApply(this._plotAreaView);
        }

        public void _applyColor(IPlotAreaView plotAreaView)
        {
            var gradientOption = this._mergedLegend._option.gradient;
            // With the gradient disabled, the legend scale keeps whatever domain, ticks and stops
            // it already had.
            if (!gradientOption.enabled)
                return;

            List<IColorStop> stops = new List<IColorStop>();
            List<string> colors = gradientOption.palette;
            if (colors != null && colors.Count > 0)
            {
                if (colors.Count == 1)
                    stops = new List<IColorStop>() { new _ColorStop(ArrayExtension.get(colors, 0), 0), new _ColorStop(ArrayExtension.get(colors, 0), 1) };
                else
                    for (var i = 0; i < colors.Count; i++)
                    {
                        // Offsets are spread evenly as i/(n-1): three colors land at 0, 0.5 and 1.
                        ArrayExtension.push(stops, new _ColorStop(ArrayExtension.get(colors, i), ((double)i) / ((double)(colors.Count - 1))));
                    }
            }
            else
            {
                // Without a palette, the first CSS color from the series palette fills both ends.
                // This is null if the palette yields none.
                stops = new List<IColorStop>() { new _ColorStop(this._getColorFromSeriesPalette(plotAreaView), 0), new _ColorStop(this._getColorFromSeriesPalette(plotAreaView), 1) };
            }
            this._setLinearScaleColorStops(stops, gradientOption);
        }

        private string _getColorFromSeriesPalette(IPlotAreaView plotAreaView)
        {
            var colorIterator = this._getColorIterator(plotAreaView);
            var color = colorIterator._next(true);
            // Colors that are not _CssColor are skipped until one is found or the iterator returns
            // null.
            while (color != null)
            {
                if (color is _CssColor)
                {
                    return (color as _CssColor).color;
                }
                color = colorIterator._next(true);
            }
            return null;
        }

        private void _setLinearScaleColorStops(List<IColorStop> stops, Options.ILegendGradientOption option)
        {
            ILinearAxisScale linearAxisScale = new _LinearAxisScale(_YLinearAxisScalePolicy._yLinearAxisScalePolicy, null);
            linearAxisScale._setRange(new List<double>() { 0 });
            double? unit = option.unit;
            linearAxisScale._setDomain(new List<double?>() { this._mergedLegend.__minimum, this._mergedLegend.__maximum });
            if (unit != null)
            {
                // The major unit is set only when the option gives one; otherwise the scale picks
                // its own tick spacing.
                linearAxisScale._setMajorUnit(option.unit);
            }
            // The stored maximum is replaced by the rounded maximum. The minimum is replaced only
            // in the single-tick case below.
            this._mergedLegend.__maximum = linearAxisScale.niceMax();
            List<double> ticks = linearAxisScale.ticks();
            if (ticks.Count == 1)
            {
                this._mergedLegend.__minimum = linearAxisScale.niceMin();
                // With a single tick, the domain gets only a lower bound and a null upper bound.
                this._mergedLegend._linearScale()._updateDomain(ArrayExtension.get(ticks, 0), null);
            }
            else if (ticks.Count > 1)
            {
                // With several ticks, the domain runs from the first tick to the last. With no
                // ticks, the domain is left unchanged.
                this._mergedLegend._linearScale()._updateDomain(ArrayExtension.get(ticks, 0), (ArrayExtension.get(ticks, ticks.Count - 1)));
            }
            this._mergedLegend.__ticks = ticks;
            this._mergedLegend._linearScale()._updateRange(stops);
        }

        public IColor _getColorByPoint(IPointView pointView)
        {
            // Only the first definition is used. Any other definition type, or a null aggregate
            // value, gives no color.
            if (ArrayExtension.get(this._definitions, 0) is _NumbericLegendEncodingDefinition)
            {
                _NumbericLegendEncodingDefinition def = this._definitions[0] as _NumbericLegendEncodingDefinition;
                var value = pointView._getAggregateValue(def._fieldDefinition()._dataField, def._aggregate());
                if (value != null)
                {
                    return new _CssColor(this._mergedLegend._linearScale()._scaleValue((double)value).color);
                }
                return null;
            }
            return null;
        }
    }
}
