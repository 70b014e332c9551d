/*
 * Text annotation tied to a specific cartesian point view. Its identity combines that point view's
 * id with the owner overlay's id.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public class _TextXyPointAnnotationOverlayItemView : _TextXyCoordinatePointAnnotationOverlayItemView
    {
        protected readonly ICartesianPointView _pointView;

        public _TextXyPointAnnotationOverlayItemView(
            ICartesianAnnotationOverlayView overlayView,
            ICartesianOverlayGroupView overlayGroupView,
            ICartesianPointView pointView,
            string groupName)
            : base(overlayView,
                    overlayGroupView,
                    groupName)
        {
            this._pointView = pointView;
        }

        protected override string _createIdentityContent()
        {
            // Ids differ for each point and overlay pair, so one overlay can label many points.
            return _StringExtension.g($"AnnotationOverlayItemView_{this._pointView._id()}{this._ownerView._id()}");
        }
    }
}
