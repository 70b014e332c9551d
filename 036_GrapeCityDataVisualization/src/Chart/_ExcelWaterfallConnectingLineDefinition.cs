/*
 * Defines Excel-style waterfall connecting lines by passing the plot definition and style option
 * to the base class, and builds the matching overlay view for bar cartesian plots only, returning
 * null for any other plot view.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public class _ExcelWaterfallConnectingLineDefinition : _WaterfallConnectLineDefinition
    {
        public _ExcelWaterfallConnectingLineDefinition(IPlotDefinition plotDefinition, IStyleOption option)
            : base(plotDefinition, option)
        {

        }
        public override IOverlayView _buildOverlayView(IPlotView plotView)
        {            
            if(plotView is IBarCartesianPlotView)
            {
                return new _ExcelWaterfallConnectingLineOverlayView(plotView as IBarCartesianPlotView, this);
            }
            return null;
        }
    }
}
