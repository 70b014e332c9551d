/*
 * Computes waterfall display values for cartesian series by overriding the cluster, stack and
 * percentage layout steps. It acts as its own layout only for waterfall plot views. The cluster
 * and stack steps write two values on each filtered point: a previous display value and a display
 * value.
 */
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;
using System;
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart
{
    public class _WaterfallPlotLayout : _CartesianPlotLayout, ICartesianPlotLayoutBuilder, IQueryInterface
    {
        /// <summary>
        /// Keeps a running sum per series that restarts at each Total point, and null values add 0.
        /// Values 10, -3, Total 20, 5 give previous/display pairs null/10, 10/7, null/20 and 20/25.
        /// </summary>
        protected override void _cluster(List<ICartesianSeriesView> seriesViews, string cluster, string previous)
        {
            foreach (var view in seriesViews)
            {
                double? previousValue = null;
                foreach (var point in view._filterPointViews())
                {
                    var value = point._value();
                    if (point._getWaterfallPointType() == "Total")
                    {
                        previousValue = null;
                    }
                    point._setPreviousDisplayValue(previousValue);
                    if (previousValue == null)
                    {
                        previousValue = 0;
                    }
                    previousValue = previousValue.Value + (value == null ? 0 : value.Value);
                    point._setDisplayValue(previousValue);
                }
            }
        }

        /// <summary>
        /// The first pass keeps a running total across series for each x index. Series A with 5 and
        /// 4 and series B with 3 and 2, at indices 1 and 2, give displays 5 and 8 at index 1 (B
        /// previous 5) and 4 and 6 at index 2, leaving totals 1→8 and 2→6.
        /// </summary>
        protected override void _stack(List<ICartesianSeriesView> seriesViews, string stack, string previous)
        {
            var series_total_values = new List<double?>().initialize(seriesViews.Count);
            var total_map = new _Map<double?, double?>();
            seriesViews.forEach((series, index) =>
            {
                foreach (var point in series._filterPointViews())
                {
                    var xvalue = point._getXValueIndex();
                    var value = point._value();
                    if (value == null)
                    {
                        value = 0;
                    }
                    var seriesTotal = series_total_values.get(index);
                    if (seriesTotal == null)
                    {
                        series_total_values.set(index, value);
                    }
                    else
                    {
                        series_total_values.set(index, seriesTotal.Value + value.Value);
                    }
                    var categoryTotal = total_map._get(xvalue);
                    if (categoryTotal != null)
                    {
                        point._setPreviousDisplayValue(categoryTotal);
                    }
                    if (categoryTotal == null)
                    {
                        total_map._set(xvalue, value);
                    }
                    else
                    {
                        total_map._set(xvalue, categoryTotal.Value + value.Value);
                    }
                    point._setDisplayValue(total_map._get(xvalue));
                }
            });
            // The second pass offsets each point by the summed category totals of indices xvalue-1
            // down to 1, with missing values counting as 0. In the example, points at index 2 move
            // up by 8, so B ends at previous 12 and display 14.
            foreach (var view in seriesViews)
            {
                foreach (var point in view._filterPointViews())
                {
                    double? xvalue = point._getXValueIndex();
                    var displayValue = point._getDisplayValue();
                    var total_value = 0.0;
                    if (xvalue != null)
                    {
                        for (var i = xvalue.Value - 1; i > 0; --i)
                        {
                            var total = total_map._get(i);
                            if (total != null)
                            {
                                total_value += total.Value;
                            }
                        }
                    }
                    point._setPreviousDisplayValue(total_value + (displayValue?.previous ?? 0));
                    point._setDisplayValue(total_value + (displayValue?.value ?? 0));
                }
            }
        }

        /// <summary>
        /// Empty, so the percentage step leaves point values as they are.
        /// </summary>
        protected override void _percentage(List<ICartesianSeriesView> seriesViews, string percentage, string previous)
        {
        }

        /// <summary>
        /// Returns this layout for waterfall plot views and null for any other view.
        /// </summary>
        public override ICartesianPlotLayout buildPlotLayout(ICartesianPlotView plotView, List<IConfigPluginOption> pluginOptions)
        {
            if (plotView is IWaterfallPlotView)
            {
                return this;
            }
            return null;
        }
    }
}
