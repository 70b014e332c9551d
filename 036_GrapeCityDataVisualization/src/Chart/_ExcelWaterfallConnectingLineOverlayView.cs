/*
 * Provides a connector-line overlay view that adds one Excel-style item view to its item list for
 * each overlay group view it is asked to handle. Line placement therefore follows the rules of
 * that item view rather than the base ones.
 */
using GrapeCity.DataVisualization.TypeScript;
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public class _ExcelWaterfallConnectingLineOverlayView : _WaterfallConnectLineOverlayView
    {
        public _ExcelWaterfallConnectingLineOverlayView(IBarCartesianPlotView plotView, IWaterfallConnectLineDefinition definition)
            : base(plotView, definition)
        {
        }
        protected override void _createOverlayItemView(ICartesianOverlayGroupView overlayGroupView)
        {
            var overlayItemView = new _ExcelWaterfallConnectingLineOverlayItemView(this, overlayGroupView);
            _itemViews().push(overlayItemView);
        }
    }
}
