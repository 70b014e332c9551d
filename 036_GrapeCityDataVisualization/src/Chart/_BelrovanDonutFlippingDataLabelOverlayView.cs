/*
 * Overlay view for donut-flipping data labels; it adds no behavior and only passes the plot view
 * and definition to its base.
 */
using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public class _BelrovanDonutFlippingDataLabelOverlayView : _BaseDataLabelOverlayView<IPlotView, IDataLabelDefinition>
    {
        public _BelrovanDonutFlippingDataLabelOverlayView(IPlotView plotView, IDataLabelDefinition definition) : base(plotView, definition)
        {

        }
    }
}
