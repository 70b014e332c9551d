/*
 * Attachment agent for a radial bar point view in a cartesian plot. It builds donut attachment
 * info from the point's computed donut shape and from its group view's axis swap and reversal
 * state. Attached overlay item views are added to the point view's own list. The point view is
 * fixed at construction, and the queried object passed to donutAttachmentInfo is ignored.
 */
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
	public class _CartesianRadialBarPointViewAttachmentAgent : _DonutAttachmentAgent
	{
		private readonly IBarRadialCartesianPointView _barPointView;

		protected IBarRadialCartesianPointView _pointView()
		{
			return this._barPointView;
		}

		public override DonutAttachInfo donutAttachmentInfo(IQueryInterface obj)
		{
			// Always describes the point view held by this agent, whatever obj is passed.
			return this._getDonutAttachmentInfo(this._pointView());
		}

		private DonutAttachInfo _getDonutAttachmentInfo(IBarRadialCartesianPointView pointView)
		{
			// Returns null when the agent holds no point view.
			if (pointView != null)
			{
				var cartesianGroupView = pointView._getCartesianSeriesView()._getCartesianGroupView();
				var donutAttachInfo = new DonutAttachInfo();
				// Recomputes the donut shape from the point's center, radii, start angle and
				// sweep. The info is then filled from that shape rather than from the raw getters.
				var donutShape = pointView._calculateDonutShapeInfo(pointView._getCenter().x, pointView._getCenter().y, pointView._getRadius(), pointView._getInnerRadius(), pointView._getStartAngle(), pointView._getSweep());
				donutAttachInfo.startAngle = donutShape.startAngle;
				donutAttachInfo.radius = donutShape.radius;
				donutAttachInfo.sweep = donutShape.sweepAngle;
				donutAttachInfo.center = donutShape.center.clone();
				donutAttachInfo.innerRadius = donutShape.innerRadius;
				donutAttachInfo.swapAxes = cartesianGroupView._getCartesianPlotView()._isSwapedAxes();
				donutAttachInfo.xReversed = AnnotationLib._xReversed(cartesianGroupView);
				donutAttachInfo.yReversed = AnnotationLib._yReversed(cartesianGroupView);
				return donutAttachInfo;
			}
			return null;
		}

		public _CartesianRadialBarPointViewAttachmentAgent(IBarRadialCartesianPointView pointView)
		{
			this._barPointView = pointView;
		}


		public override void _onAttached(IOverlayItemView overlayItemView)
		{
			// Records the overlay item view on the point view so that the point keeps track of
			// overlays attached to it.
			this._pointView()._overlayItemViews().push(overlayItemView);
		}
	}
}
