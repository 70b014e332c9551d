/*
 * Definition of the overlay that joins consecutive waterfall bars with lines; it builds an overlay
 * view only for a bar cartesian plot view and returns null for any other plot view.
 */
using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public class _WaterfallConnectLineDefinition : _BaseOverlayDefinition<IStyleOption>, IWaterfallConnectLineDefinition
    {
        public _WaterfallConnectLineDefinition(
            IPlotDefinition plotDefinition
            , IStyleOption option
        )
            : base(plotDefinition, option, OverlayDisplay.CartesianItem)
        {

        }

        public override IOverlayView _buildOverlayView(IPlotView plotView)
        {
            // Other plot kinds get no connector overlay.
            if (plotView as IBarCartesianPlotView == null)
                return null;

            return new _WaterfallConnectLineOverlayView(plotView as IBarCartesianPlotView, this);
        }
    }
}
