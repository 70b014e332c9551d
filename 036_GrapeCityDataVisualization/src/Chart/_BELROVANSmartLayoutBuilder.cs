using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public class _BELROVANSmartLayoutBuilder
    {
        public static IGCESLineSmartLayouter build(IPlotView plotView, Options.IGCESDataLabelOption option)
        {
            // Cartesian views use the Cartesian layouter unless the axis mode puts ticks on the
            // time or category scale.
            if (plotView is ICartesianPlotView)
            {
                var cartesianPlotView = plotView as ICartesianPlotView;
                var axisMode = cartesianPlotView._getCartesianPlotDefinition()._getAxisMode();
                if (axisMode != AxisMode.PlaceTicksOnTheTimeScale && axisMode != AxisMode.PlaceTicksOnTheCategoryScale)
                {
                    return new _BELROVANCartesianSmartLayouter(cartesianPlotView, option);
                }
            }

            // Non-Cartesian views, and Cartesian views on a time or category scale, would use the
            // general layouter, whose frame loop is not in the sources; their labels are drawn
            // where they were placed.
            return new _BELROVANUnmovedLabelLayouter();
        }
    }
}
