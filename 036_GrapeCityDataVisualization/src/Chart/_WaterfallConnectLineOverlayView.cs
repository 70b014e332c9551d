/*
 * Overlay view that holds one connector item view per cartesian overlay group, adding them after
 * the base item views are built. Its default stroke is black with width 1, and useData does
 * nothing.
 */
using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class _WaterfallConnectLineOverlayView : _CartesianOverlayView<IBarCartesianPlotView, IWaterfallConnectLineDefinition>, IWaterfallConnectLineOverlayView
    {
        public _WaterfallConnectLineOverlayView(IBarCartesianPlotView plotView, IWaterfallConnectLineDefinition definition)
           : base(plotView, definition)
        {

        }

        public IWaterfallConnectLineDefinition _waterfallConnectLineOverlayDefinition()
        {
            return this._definition;
        }

        protected virtual void _createOverlayItemView(ICartesianOverlayGroupView overlayGroupView)
        {
            var itemView = new _WaterfallConnectLineOverlayItemView(this, overlayGroupView);
            // Items are appended, so their order follows the order of the group views.
            this._itemViews().push(itemView);
        }

        protected override IStyle _createDefaultStyle()
        {
            return _StyleUtility._buildStrokeStyle(null, "black", 1);
        }

        public override void _buildOverlayItemViews()
        {
            // Base building runs first; one connector item per group view is then added.
            base._buildOverlayItemViews();
            var overlayGroupViews = this._getGroupViews();
            foreach (var overlayGroupView in overlayGroupViews)
            {
                this._createOverlayItemView(overlayGroupView);
            }
        }

        public override void useData()
        {

        }
    }
}
