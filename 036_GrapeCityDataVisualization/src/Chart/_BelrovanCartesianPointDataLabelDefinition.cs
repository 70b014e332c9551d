/*
 * Defines the data label settings for cartesian points. It supplies its own clone maker and
 * creates no label view for each point. It produces an overlay view only when the option's scope
 * is "overlay".
 */
namespace GrapeCity.DataVisualization.Chart
{
    public class _BelrovanCartesianPointDataLabelDefinition : _BaseDataLabelDefinition<GrapeCity.DataVisualization.Options.IGCESDataLabelOption>, IBelrovanDataLabelDefinition
    {
        public _BelrovanCartesianPointDataLabelDefinition(IPlotDefinition plotDefinition, GrapeCity.DataVisualization.Options.IGCESDataLabelOption option) : base(plotDefinition, option, Options.OverlayDisplay.afterElement)
        { }

        public override ICloneMaker<GrapeCity.DataVisualization.Options.IDataLabelOption> dataLabelCloneMarker
        {
            get => _BELROVANDataLabelOptionCloneMarker._belrovanDataLabelOptionCloneMarker;
        }

        public override IDataLabelView _getDataLabelView(IPointView pointView)
        {
            // No label view is built for any single point, so labels come only from the overlay.
            return null;
        }

        public override IOverlayView _buildOverlayView(IPlotView plotView)
        {
            // For any other scope, no overlay is built, and these labels are not shown.
            if (_option.scope == "overlay")
            {
                return new _BELROVANDataLabelOverlayView(plotView, this);
            }
            return null;
        }
    }
}
