/*
 * Stacks series in reverse order by handing the base bar layout the series list reversed, so the
 * last series is stacked first.
 */
using GrapeCity.DataVisualization.TypeScript;
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart
{
    internal class ReversedStackedBarPlotLayout : _BarPlotLayout
    {
        protected override void _stack(List<ICartesianSeriesView> seriesViews, string stack, string previous)
        {
            var slice = ArrayExtension.slice(seriesViews).reverse();
            base._stack(slice, stack, previous);
        }
    }
}
