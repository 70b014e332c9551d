/*
 * Defines "belrovan" data labels for stacked cartesian bar plots. Labels are drawn as a single
 * overlay per plot, not one view per point, using the overlay display "over" and the belrovan
 * clone marker for copying options.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public class _BelrovanBarCartesianClusterDataLabelDefinition :
        _BaseDataLabelDefinition<GrapeCity.DataVisualization.Options.IGCESDataLabelOption>,
        IBelrovanDataLabelDefinition
    {
        public _BelrovanBarCartesianClusterDataLabelDefinition(IPlotDefinition plotDefinition,
            GrapeCity.DataVisualization.Options.IGCESDataLabelOption option) 
            : base(plotDefinition, option, OverlayDisplay.over)
        {
        }

        public override ICloneMaker<IDataLabelOption> dataLabelCloneMarker
        {
            // Options are copied through the shared belrovan clone marker.
            get { return _BELROVANDataLabelOptionCloneMarker._belrovanDataLabelOptionCloneMarker; }
        }

        public override IDataLabelView _getDataLabelView(IPointView pointView)
        {
            // Always null: no label is built per point; labels come only from the overlay view.
            return null;
        }

        /// <summary>
        /// Only a stacked bar cartesian plot gets an overlay; every other plot view returns null.
        /// </summary>
        public override IOverlayView _buildOverlayView(IPlotView plotView)
        {
            if (plotView is ICartesianPlotView)
            {
                if (plotView is IBarCartesianPlotView)
                {
                    var bar = plotView as IBarCartesianPlotView;
                    if (bar._isStack())
                    {
                        return new _BelrovanBarCartesianClusterDataLabelOverlayView(bar, this);
                    }

                }
            }

            return null;
        }
    }
}
