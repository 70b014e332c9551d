/*
 * Path annotation placed by a coordinate value; all behaviour comes from the base class except the
 * identity string.
 */
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class _CartesianCoordinateValuePathAnnotationOverlayItemView :
        _CartesianCoordinatePointPathAnnotationOverlayItemView
    {
        public _CartesianCoordinateValuePathAnnotationOverlayItemView(

            ICartesianAnnotationOverlayView overlayView,

            ICartesianOverlayGroupView overlayGroupView) : base(overlayView, overlayGroupView)
        {
        }

        /// <summary>
        /// Concatenates the owner's id and the current count of its annotation item views with no
        /// separator, so the result depends on how many item views exist at call time.
        /// </summary>
        protected override string _createIdentityContent() => $"CoordinateValuePathAnnotationOverlayItemView_{_ownerView._id()}{_ownerView._getAnnotationOverlayItemViews().Count}";
    }
}
