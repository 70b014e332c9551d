/*
 * Gives multi-functional data labels their own overlay view type; every behavior comes from the
 * base data label overlay view.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public class _MultiFunctionalDataLabelOverlayView : _BaseDataLabelOverlayView<IPlotView, IDataLabelDefinition>
    {
        public _MultiFunctionalDataLabelOverlayView(IPlotView plotView, IDataLabelDefinition definition)
            : base(plotView, definition)
        {
        }
    }
}
