/*
 * Works out which way a data label should sit along each axis of a chart point and offers two
 * small helpers: a boolean XOR and a zero-argument hit test. The position methods return 0 for
 * centered placement and otherwise ±1. The sign comes from XOR-ing whether the axis runs in its
 * "far" direction with whether Far placement was requested. The direction itself comes from the
 * cartesian plot's axis for the point's value or x position, or is a fixed constant for sunburst
 * and other plots.
 */
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;
using static GrapeCity.DataVisualization.TypeScript.ArrayExtension;

namespace GrapeCity.DataVisualization.Chart
{
	public class BELROVANLabelUtil
	{
		public static double yAxisPositionValue(IPointView view, DataLabelAxisPlacement placement)
		{
			switch (placement)
			{
				case DataLabelAxisPlacement.Center:
					return 0;
				default:
				    // Example: a far direction of 2 with Far placement gives xor(true, true) =
				    // false, so 1; the same direction with a non-Far placement gives -1.
				    return xor(yAxisFarDirection(view) > 0, DataLabelAxisPlacement.Far == placement) ?  -1 : 1;
			}
        }

        public static double xAxisPositionValue(IPointView view, DataLabelAxisPlacement placement)
		{
			switch (placement)
			{
				case DataLabelAxisPlacement.Center:
					return 0;
				default:
				    return xor(xAxisFarDirection(view) > 0, DataLabelAxisPlacement.Far == placement) ? -1 : 1;
			}
		}

		/// <summary>
		/// Non-cartesian points fall through to a fixed direction of 1.
		/// </summary>
		public static double yAxisFarDirection(IPointView pointView)
		{
			if (pointView is ICartesianPointView)
			{
				var cartesianPointView = pointView as ICartesianPointView;
				var plotView = cartesianPointView._getCartesianSeriesView()._getCartesianGroupView()._getCartesianPlotView();
				double? y = null;
				var stackValue = cartesianPointView._getDisplayValue();
				if (stackValue != null)
				{
					if (cartesianPointView._isRangePointView())
					{
						// For a range point the midpoint of value and previous is used, with a
						// missing end counted as 0; for example, 10 and 4 give 7. Without a
						// display value, null is passed on to the plot view.
						var max = stackValue.value ?? 0;
						var min = stackValue.previous ?? 0;
						y = (max + min) / 2;
					}
					else
						y = stackValue.value;
				}

				return plotView._yAxisDirection(y);
			}

			return 1;
		}

		public static double xAxisFarDirection(IPointView pointView)
		{
			// Cartesian plots need a cartesian point to ask the axis; otherwise control falls to
			// the default of 1.
			var plotView = pointView._getPlotView();
			if (plotView is ICartesianPlotView)
			{
				if (pointView is ICartesianPointView)
					return (plotView as ICartesianPlotView)._xAxisDirection((pointView as ICartesianPointView)._getXPos());
			}
			else if (plotView is IHierarchicalPlotView)
			{
				if (plotView is ISunburstPlotView)
					return 90;
			}

			return 1;
		}

		public static bool xor(bool a, bool b)
		{
			// True exactly when a and b differ.
			return a == (b == false);
		}

		public static bool pointContains(IPointView pointview, IPoint pt)
		{
			// Counts as a hit whenever the hit test returns any object.
			return pointview._hitTest(pt, 0, null) != null;
		}
	}
}
