/*
 * Attaches a radial error bar to a bar or symbol point on a radial or polar chart. _filter accepts
 * only plots whose axes are not swapped and whose mode is Radial or Polar. pointAttachmentInfo
 * then takes a connection point from the point view and passes it through _adjustAttachInfo. That
 * step may move the point to the join value, and it hands the point's angle and distance from the
 * axis centre to the plus and minus prototypes. Both fields are set once in the constructor and
 * read by every later step.
 */
using System;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;
using _ViewUtility = GrapeCity.DataVisualization.Chart._ViewUtility;

namespace GrapeCity.DataVisualization.Chart
{
	public class _PieErrorBarPointAttachmentAgent : _PointAttachmentAgent
	{
		

		#region public interface:
		public _PieErrorBarPointAttachmentAgent(ICartesianPointView pointView, IErrorBarRadialCartesianOverlayItemView overlayItem)
		{ this._pointView = pointView; this._overlayItem = overlayItem; }

		/// <summary>
		/// Only accepts plots whose axes are not swapped and whose axis mode is Radial or Polar; every
		/// other case is refused.
		/// </summary>
		public override bool _filter(IQueryInterface obj)
		{
			var plotView = this._overlayItem._errorBarOverlayView()._getCartesianPlotView();
			var mode = plotView._getCartesianPlotDefinition()._getAxisMode();
			if (!plotView._isSwapedAxes())
			{
				if (mode == AxisMode.Radial || mode == AxisMode.Polar)
				{
					return true;
				}
				else
				{
					return false;
				}	
			}
			else
			{
				return false;
			}
		
		}

		public override PointAttachInfo pointAttachmentInfo(IQueryInterface obj)
		{
			// Starts with horizontal and vertical directions; _adjustAttachInfo may reverse both
			// directions and may replace the point.
			PointAttachInfo attachInfo = new PointAttachInfo(this._getConnectionPoint(), Vector.horizon(), Vector.vertical(), Vector.horizon(), Vector.vertical());
			this._adjustAttachInfo(attachInfo);
			return attachInfo;
		}
        #endregion

		protected IPoint _getConnectionPoint()
		{
			ICartesianPointView pointView = this._pointView;
			// Symbol points attach at the centre of their rectangle; every other point view goes
			// down the bar path.
			if (pointView is ISymbolCartesianPointView)
			{
				return this._getSymbolConnectionPoint(pointView as ISymbolCartesianPointView);
			}
			else
			{
				return this._getBarConnectionPoint(pointView);
			}
		}
		private IPoint _getSymbolConnectionPoint(ISymbolCartesianPointView pointView)
		{
			return pointView._getRectangle().center;
		}

		private IPoint _getBarConnectionPoint(ICartesianPointView pointView)
		{
			// A radial bar attaches at the middle of its sweep; any other point view yields null.
			if (pointView is IBarRadialCartesianPointView testPV)
			{
				double angle = testPV._getStartAngle() + testPV._getSweep() / 2;
				double dist;
				// True when exactly one of "scale reversed" and "value not positive" holds. An
				// unreversed scale with a negative value gives false != true, so the bar's inner
				// edge is used; a reversed scale with a positive value also picks the inner edge,
				// and the other two cases pick the outer radius.
				bool negativeValueIsMapToCenter = (this._overlayItem._getCartesianGroupView()._horizontalAxisView() as IRadialAxisView)._scaleModel._getReversed() != (testPV._isPositive() == false);
				if (negativeValueIsMapToCenter)
				{
					dist = testPV._getInnerRadius();
				}
				else
				{
					dist = testPV._getRadius();
				}
				// Keeps the point off the exact centre, so the vector from the axis centre used
				// later has a nonzero length.
				if (dist < 0.001)
				{
					dist = 0.001;
				}
				return testPV._getPointCoordOnDonutShape(angle, dist);
			}

			return null;
		}

		private void _adjustAttachInfo(PointAttachInfo a)
		{
			var axes = this._overlayItem._getCartesianGroupView()._horizontalAxisView() as IRadialAxisView;

			// Angle against the horizontal and straight-line distance of the attach point from the
			// radial axis centre; both feed the prototypes below.
			double angle = Vector.angle(new Vector(a.point.x - axes._cx, a.point.y - axes._cy), Vector.horizon());
			var dis = GrapeCity.DataVisualization.TypeScript.Math.sqrt(new double?((a.point.x - axes._cx) * (a.point.x - axes._cx) + (a.point.y - axes._cy) * (a.point.y - axes._cy)));
			IShapePrototype plus = this._overlayItem._plus();
			IShapePrototype minus = this._overlayItem._minus();
			// When the calculator replaces the join, a Y-related bar keeps its angle and moves to
			// the radius the radial scale gives for the join value. Otherwise the bar keeps its
			// distance and takes its angle from the x axis scale.
			if (this._overlayItem._errorBarOverlayView()._calculator()._replaceJoin())
			{
				if (this._overlayItem._errorBarOverlayView()._isYRelated())
				{
					var radius = (axes._scaleModel._value(this._overlayItem._varibility().join)).Value;
					a.point = new _Point(GrapeCity.DataVisualization.TypeScript.Math.cos(angle) * radius + axes._cx, GrapeCity.DataVisualization.TypeScript.Math.sin(angle) * radius + axes._cy);
				}
				else
				{
					var cxcyAxes = this._overlayItem._getCartesianGroupView()._xAxisView() as IRadialAxisView;
					double resultAngle = (cxcyAxes._scaleModel._value(this._overlayItem._varibility().join)).Value;
					angle = resultAngle;
					a.point = new _Point(GrapeCity.DataVisualization.TypeScript.Math.cos(angle) * dis + cxcyAxes._cx, GrapeCity.DataVisualization.TypeScript.Math.sin(angle) * dis + cxcyAxes._cy);
				}
			}
			// Only the sides that exist are configured. Arc prototypes get the distance as radius
			// and the angle as start. Radial-line prototypes get the angle, with both attach
			// directions reversed first when the radial scale is reversed.
			if (minus == null)
			{
				if (plus is IRadErrorBarPrototype)
				{
					(plus as IRadErrorBarPrototype)._setRadius(dis);
					(plus as IRadErrorBarPrototype)._setStart(angle);
				}
				else if (plus is IRadialLineErrorBarPrototype)
				{
					var rlPlus = plus as IRadialLineErrorBarPrototype;
					if (axes._scaleModel._getReversed()==true)
					{
						a.xDir = a.xDir.reverse();
						a.yDir = a.yDir.reverse();
					}
					rlPlus._setAngle(angle);
				}
			}
			else if (plus == null)
			{
				if (minus is IRadErrorBarPrototype)
				{
					(minus as IRadErrorBarPrototype)._setRadius(dis);
					(minus as IRadErrorBarPrototype)._setStart(angle);
				}
				else if (minus is IRadialLineErrorBarPrototype)
				{
					var rlMinus = minus as IRadialLineErrorBarPrototype;
					if (axes._scaleModel._getReversed() == true)
					{
						a.xDir = a.xDir.reverse();
						a.yDir = a.yDir.reverse();
					}
					rlMinus._setAngle(angle);
				}
			}
			else
			{
				// With both sides present, they are set only when both are the same kind; a mixed
				// pair is left as it was.
				if (plus is IRadErrorBarPrototype && minus is IRadErrorBarPrototype)
				{
					var pPlus = plus as IRadErrorBarPrototype;
					var pMinus = minus as IRadErrorBarPrototype;
					pPlus._setRadius(dis);
					pPlus._setStart(angle);
					pMinus._setStart(angle);
					pMinus._setRadius(dis);
				}
				else if(plus is IRadialLineErrorBarPrototype && minus is IRadialLineErrorBarPrototype ){
					var rlPlus = plus as IRadialLineErrorBarPrototype;
					var rlMinus = minus as IRadialLineErrorBarPrototype;
					if (axes._scaleModel._getReversed() == true)
					{
						a.xDir = a.xDir.reverse();
						a.yDir = a.yDir.reverse();
					}
					rlPlus._setAngle(angle);
					rlMinus._setAngle(angle);
				}
			}
		}

		public override void _onAttached(IOverlayItemView overlayItemView) {
			// Registers the overlay item on the point view it is attached to.
			this._pointView._overlayItemViews().push(overlayItemView);
		}

		private readonly ICartesianPointView _pointView;
		private readonly IErrorBarRadialCartesianOverlayItemView _overlayItem;
	}
}
