/*
 * Bar layout that hides negative points: before the ordinary bar layout runs, it walks every group
 * and series of the plot and sets the filter flag on each point whose value is below zero, leaving
 * null values untouched.
 */
using GrapeCity.DataVisualization.Chart;
namespace GrapeCity.DataVisualization.Chart
{
    class _NonNegativeBarPlotLayout : _BarPlotLayout
    {
        public override void _layout(ICartesianPlotView plotView)
        {
            // Filtering comes first so the flags are already set when the base layout runs.
            this._zero(plotView);
            base._layout(plotView);
        }

        void _zero(ICartesianPlotView plotView)
        {
            plotView._traverseCartesianGroupView<ITraverseContext>((group, groupContext) =>
            {
                group._traverseCartesianSeriesView<ITraverseContext>((series, seriesContext) =>
                {
                    var zero = 0.0;

                    foreach (var pt in series._getCartesianPointViews())
                    {
                        var yValue = pt._value();
                        if (yValue == null)
                        {
                            continue;
                        }
                        if (yValue >= zero)
                        {
                            continue;
                        }
                        pt._setFilter(true); // y<0はtrueを設定すると非表示になる
                    }
                }, null);
            }, null);
        }
    }
}
