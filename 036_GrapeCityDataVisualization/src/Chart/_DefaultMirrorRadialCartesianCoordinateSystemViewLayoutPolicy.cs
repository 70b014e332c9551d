/*
 * Lays out radial cartesian coordinate systems that have a mirror vertical axis, building on the
 * default radial policy. Only views whose definition type is "polar" or "radial" and that have at
 * least one mirror vertical axis are accepted. Other views yield null. Mirror vertical axes get
 * their angle range here and are placed through _layoutAxisView without using any radius.
 * Non-mirror vertical axes go through the horizontal-axis range setup and the base layout.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
	public class _DefaultMirrorRadialCartesianCoordinateSystemViewLayoutPolicy : _DefaultRadialCartesianCoordinateSystemViewLayoutPolicy
	{
		protected override IRadialCartesianCoordinateSystemView _convertCoordinateSystemView(ICoordinateSystemView view)
		{
			var type = view._getDefinition()._getType();
			if (view is ICartesianCoordinateSystemView)
			{
				if (view is IRadialCartesianCoordinateSystemView)
				{
					if (type == "polar" || type == "radial")
					{
						var radialCartesianCoordinateSystemView = view as IRadialCartesianCoordinateSystemView;
						if (radialCartesianCoordinateSystemView._getVerticalAxisViews().some(a => a._isMirror()))
						{
							return radialCartesianCoordinateSystemView;
						}
					}
				}
			}
			return null;
		}

		protected override double _getStartAngle(IRadialAxisView verticalAxisView)
		{
			// The start moves back by one full sweep, so start 90 with _sweep 0.25 gives 90 - 90 =
			// 0.
			return verticalAxisView._startAngle() - verticalAxisView._sweep*360;
		}

		protected override void _setVerticalAxisRange(IRadialAxisView verticalAxisView, double startAngle, double sweep)
		{
			if (verticalAxisView._isMirror())
			{
				// A forward axis runs up from the start angle and any other runs down, so start 0
				// with sweep 0.5 gives [0, 180] or [0, -180].
				if (verticalAxisView._getIsForwardDirection() == true)
				{
					verticalAxisView._scaleModel._setRange(new List<double>{startAngle, startAngle + sweep*360});
				}
				else
				{
					verticalAxisView._scaleModel._setRange(new List<double>{startAngle, startAngle - sweep*360});
				}
			}
			else
			{
				_setHorizontalAxisRange(verticalAxisView, startAngle, sweep);
			}
		}

		protected override double _layoutVerticalAxisView(IRadialAxisView axisView, IRender render, IRenderContext context, IRectangle coordinateSystemRect, double radius,
			IPoint center, double verticalAxisRadiusCount, double verticalAxisHeight, double verticalAxisTitleHeight)
		{
			if (axisView._isMirror())
			{
				_layoutAxisView(axisView, render, context, coordinateSystemRect, radius, center);
				// The radius count comes back unchanged, so a mirror axis adds no ring.
				return verticalAxisRadiusCount;
			}
			else
			{
				return base._layoutVerticalAxisView(axisView, render, context, coordinateSystemRect, radius, center,
					verticalAxisRadiusCount, verticalAxisHeight, verticalAxisTitleHeight);
			}
		}
	}
}
