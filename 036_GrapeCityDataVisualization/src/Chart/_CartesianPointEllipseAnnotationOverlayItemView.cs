/*
 * Ellipse overlay item attached to one cartesian point view, which it keeps to build its identity.
 */
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
	public class _CartesianPointEllipseAnnotationOverlayItemView : _CartesianCoordinatePointEllipseAnnotationOverlayItemView
	{
		protected readonly ICartesianPointView _pointView;
		public _CartesianPointEllipseAnnotationOverlayItemView(
			ICartesianAnnotationOverlayView overlayView,
			ICartesianOverlayGroupView overlayGroupView,
			ICartesianPointView pointView) : base(overlayView, overlayGroupView)
		{
			this._pointView = pointView;
		}
		//override
		protected override string _createIdentityContent()
		{
			// The point id followed by the owner id gives one identity per point within each
			// overlay, shared with the image variant's prefix.
			return _StringUtility._fromObject("cpoiv#" + this._pointView._id() + this._ownerView._id());
		}
	}
}
