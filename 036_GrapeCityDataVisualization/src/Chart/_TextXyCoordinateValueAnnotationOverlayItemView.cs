/*
 * Text annotation bound to a plain coordinate value. Its identity is built from the owner
 * overlay's id and the owner's current item-view count.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public class _TextXyCoordinateValueAnnotationOverlayItemView : _TextXyCoordinatePointAnnotationOverlayItemView
    {
        public _TextXyCoordinateValueAnnotationOverlayItemView(
            ICartesianAnnotationOverlayView overlayView,
            ICartesianOverlayGroupView overlayGroupView,
            string groupName)
            : base(overlayView,
                    overlayGroupView,
                    groupName)
        {
        }

        protected override string _createIdentityContent()
        {
            // The count follows the id with no separator. An owner id "A1" with 2 item views gives
            // "AnnotationOverlayItemView_A12".
            return _StringExtension.g($"AnnotationOverlayItemView_{this._ownerView._id()}{this._ownerView._getAnnotationOverlayItemViews().Count.ToString()}");
        }
    }
}
