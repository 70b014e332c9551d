/*
 * Turns the point views of a cartesian overlay slice into aligned lists of x values, y values,
 * point views and original positions. extract skips filtered points and points whose x is null or
 * NaN. It takes y from getAxisYValue, using the slice's lower and range flags. It takes x either
 * from the point's x position or from the group's x scale through getAxisXValue.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
	public class _CartesianPointDataExtractor
	{
		public static IXyPoints extract(_CartesianOverlayDataSlice slice, bool isOriginValue = false, bool useXPos = false)
		{
			var pointViews = slice._pointViews();

			// A slice with no point views gives null rather than empty lists.
			if (pointViews == null || pointViews.Count == 0)
			{
				return null;
			}


			var xs = new List<double?>();
			var index = new List<double>();
			var points = new List<ICartesianPointView>();
			var ys = new List<double?>();
			// index records each kept point's original position; if the second of three points is
			// filtered, index is 0, 2.
			for (var i = 0d; i < pointViews.Count; i++)
			{
				var pointView = pointViews.@get(i);

				if (pointView._isFiltered())
				{
					continue;
				}

				var value = getAxisYValue(pointView, isOriginValue, slice.isLower, slice.isRange);

				double? xValue = null;
				if (useXPos)
				{
					xValue = pointView._getXPos();
				}
				else
				{
					xValue = getAxisXValue(pointView);
				}

				// Only x decides whether a point is dropped, so a point with a null y is still
				// kept with a null entry in ys.
				if (xValue == null || (Functions.isNaN(xValue)))
				{
					continue;
				}

				xs.push(xValue);
				points.push(pointView);
				ys.push(value);
				index.push(i);
			}

			return new XyPoints()
			{
				xs = xs,
				ys = ys,
				points = points,
				index = index
			};
		}

		public static double? getAxisYValue(ICartesianPointView pointView, bool isOriginValue, bool useLower,
			bool isRange = false)
		{
			var value = pointView._getDisplayValue();
			if (value == null)
			{
				return null;
			}

			// For range slices, the lower edge is read from previous and the upper edge from
			// value, whatever isOriginValue says.
			if (isRange)
			{
				if (useLower)
				{
					return value.previous;
				}

				return value.value;
			}

			// With isOriginValue and a previous value, y becomes the difference: value 7 over
			// previous 3 gives 4, and a null value counts as 0.
			if (isOriginValue)
			{
				if (value.previous != null)
				{
					var result = (value.value ?? 0) - value.previous;

					if (value.previous == null)
					{
						return null;
					}

					return result;
				}
			}

			return value.value;
		}

		public static double? getAxisXValue(ICartesianPointView pointView)
		{
			return pointView._getCartesianSeriesView()._getCartesianGroupView()._getXScaleValue(pointView);
		}
	}
}
