/*
 * Image overlay item for a coordinate value, which adds only how its identity string is formed.
 */
using System;
using System.Linq;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
	public class _CartesianCoordinateValueImageAnnotationOverlayItemView : _CartesianCoordinatePointImageAnnotationOverlayItemView
	{
		public _CartesianCoordinateValueImageAnnotationOverlayItemView(
			ICartesianAnnotationOverlayView overlayView,
			ICartesianOverlayGroupView overlayGroupView) : base(overlayView, overlayGroupView)
		{
		}
		//override
		protected override string _createIdentityContent()
		{
			// The identity depends on the item count at the time of the call. Two calls made while
			// the count is unchanged give the same string.
			return _StringUtility._fromObject("cvoiv#" + this._ownerView._id() + this._ownerView._getAnnotationOverlayItemViews().Count);
		}
	}
}
