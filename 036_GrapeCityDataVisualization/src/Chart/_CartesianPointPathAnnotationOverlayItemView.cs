/*
 * Path annotation tied to a chart point view; that point view is kept only to build the identity
 * string, and all drawing behaviour comes from the base class.
 */
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class _CartesianPointPathAnnotationOverlayItemView : _CartesianCoordinatePointPathAnnotationOverlayItemView
    {
        protected readonly ICartesianPointView _pointView;

        public _CartesianPointPathAnnotationOverlayItemView(

            ICartesianAnnotationOverlayView overlayView,

            ICartesianOverlayGroupView overlayGroupView,

            ICartesianPointView pointView) : base(overlayView, overlayGroupView)
        {
            this._pointView = pointView;
        }

        /// <summary>
        /// The identity is the point view's id followed directly by the owner view's id, so it
        /// changes with the point view as well as the owner.
        /// </summary>
        protected override string _createIdentityContent() => $"PointPathAnnotationOverlayItemView_{_pointView._id()}{_ownerView._id()}";
    }
}
