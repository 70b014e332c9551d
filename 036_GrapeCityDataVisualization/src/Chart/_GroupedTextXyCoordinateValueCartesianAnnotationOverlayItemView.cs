/*
 * Grouped text item for coordinate-value overlays. Its identity fingerprint combines a fixed
 * prefix, the owner view's id and the owner's current item count, so the result depends on how
 * many items exist when it is computed.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public class _GroupedTextXyCoordinateValueCartesianAnnotationOverlayItemView : _GroupedTextXyCoordinatePointCartesianAnnotationOverlayItemView
    {
        public _GroupedTextXyCoordinateValueCartesianAnnotationOverlayItemView(ICartesianAnnotationOverlayView overlayView, ICartesianOverlayGroupView overlayGroupView, ITextXyCoordinateValueCartesianAnnotationOverlayItemView hostItemView) : base(overlayView, overlayGroupView, hostItemView)
        {
        }

        protected override string _createIdentityContent()
        {
            return _Shared.GetStringFingerPrint(cz.j("", 59560) + _ownerView._id() + _ownerView._getAnnotationOverlayItemViews().Count.ToString());
        }
    }
}
