/*
 * Holds a linear min/max normalizer, plus the trendline overlay definition and the builder of its
 * legend entries. LinearNormalizer.from scans a list once to get min, max and mean, and y then
 * maps a value into that range, or back out of it for the copy made by inv. _TrendlineDefinition
 * turns a plot view into a cartesian trendline overlay view, except for text cartesian views. It
 * also hands the legend a builder that makes one itemized entry for each labelled item view that
 * has a legend.
 */
using GrapeCity.DataVisualization.TypeScript;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.DataVisualization.Chart
{
    public class LinearNormalizer : IFunction
    {
        public double max
        {
            get;
            private set;
        }
        public double min
        {
            get;
            private set;
        }
        public double mean
        {
            get;
            private set;
        }
        public bool isInvert
        {
            get;
            private set;
        }

        public string type() => "";

        protected LinearNormalizer(double min, double max, double mean, bool isInvert)
        {
            this.max = max;
            this.min = min;
            this.isInvert = isInvert;
            this.mean = mean;
        }
        public static LinearNormalizer from(List<double?> set)
        {
            if (set == null || set.Count == 0)
            {
                return null;
            }
            // Min and max start from the first element, with null read as 0. The mean adds nulls
            // as 0 but still divides by the full count, so {2, null, 6} gives 8 / 3.
            var min = set.get(0) ?? 0.0;
            var max = set.get(0) ?? 0.0;
            var mean = 0.0;

            foreach (var element in set)
            {
                mean = mean + (element ?? 0.0);
                max = Math.max(element, max);
                min = Math.min(element, min);
            }

            // When all values are equal the range is forced to [0, 1] so that linear never divides
            // by zero; {5, 5} then maps 5 to 5.
            if (max == min)
            {
                max = 1;
                min = 0;
            }

            return new LinearNormalizer(min, max, mean / set.Count, false);
        }

        public double? y(double? x)
        {
            if (x == null || Functions.isNaN(x))
            {
                return null;
            }
            // isInvert picks the direction: normalize into the range, or map a normalized value
            // back out.
            return isInvert ? invert((double)x) : linear((double)x);
        }

        /// <summary>
        /// Returns a copy with the direction flipped, so the two undo each other: with min 10 and
        /// max 30, linear(20) is 0.5 and invert(0.5) is 20.
        /// </summary>
        public LinearNormalizer inv() => new LinearNormalizer(min, max, mean, isInvert == false);

        private double linear(double value) => (value - min) / (max - min);

        private double invert(double value) => value * (max - min) + min;


        public Expression expression()
        {
            return null;
        }
    }

    public class _TrendlineDefinition : _BaseOverlayDefinition<Options.ITrendlineOverlayOption>, ITrendlineDefinition, ILegendOverlayDefinition
    {
        public ILegendDefinition _legendOverlayDefinition { get; private set; }
        public _TrendlineDefinition(IPlotDefinition plotDefinition, Options.ITrendlineOverlayOption option) : base(plotDefinition, option, option.display._toNonNullEnum(Options.OverlayDisplay.data))
        {
            _legendOverlayDefinition = new _LegendOverlayDefinition(plotDefinition, Options.LegendType.itemized);
        }

        public override IOverlayView _buildOverlayView(IPlotView plotView)
        {
            switch (plotView)
            {
                // The text case is tested first, so a view that matches both patterns gets no
                // trendline.
                case ITextCartesianPlotView _:
                    return null;
                case ICartesianPlotView _:
                    return new _CartesianTrendlineOverlayView((ICartesianPlotView)plotView, this);
            }
            return null;
        }

        public override IOverlayLegendItemsBuilder _getLegendItemsBuilder() => new _TrendlineLineOverlayLegendItemsBuilder();
    }

    public class _TrendlineLineOverlayLegendItemsBuilder : IOverlayLegendItemsBuilder
    {
        public List<_ItemizedLegendItemDataModel> _buildLegendItemDataModels(_OverlayItemizedLegendDataModel legend, IOverlayView overlayView)
        {
            var datas = new List<_ItemizedLegendItemDataModel>();
            if (overlayView is ITrendlineCartesianOverlayView)
            {
                var views = ((ITrendlineCartesianOverlayView)overlayView)._itemViews().asArray();
                // One string formatting is built and shared by every legend item made below.
                IStringFormatting stringFormatting = _BuildInStringFormatBuilderCollection._defaultBuildInstringFormatBuilders()._stringFormating(null, legend._definition._plotDefinition._pluginCollection);
                foreach (ITrendlineCartesianOverlayItemView item in views)
                {
                    // Only items with a non-null label and a legend get an entry; the label is
                    // read again through the getter whenever it is needed.
                    if (item._label() != null && item._hasLegend())
                        datas.push(new _ItemizedOverlayLegendItem(legend, new StringGetter(() => item._label()), item.getSymbol(), stringFormatting));
                }
            }

            return datas;
        }
    }
}
