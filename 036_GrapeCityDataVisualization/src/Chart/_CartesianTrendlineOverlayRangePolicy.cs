/*
 * Computes the x and y extent covered by every trendline item view of an overlay, optionally
 * clipped to a window. For each item view it pairs _xs and _ys by position, drops pairs outside
 * any given bound, and keeps that item's maximum and minimum. The first item with any surviving
 * pair seeds the combined range and later ones only widen it.
 */
using System.Linq;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
	public class _CartesianTrendlineOverlayRangePolicy : IOverlayRangePolicy
	{
		private readonly ITrendlineCartesianOverlayView _overlayView;

		public IOverlayRange getOverlayRange(double? startX = null, double? endX = null, double? startY = null,
			double? endY = null)
		{
			var all = new _OverlayRange();

			var isNegative = false;

			var itemViews = _overlayView._itemViews().asArray<ITrendlineCartesianOverlayItemView>();
			for (var index = 0; index < itemViews.Count; index++)
			{
				var itemView = itemViews.get(index);
				var xs = itemView._xs();

				var ys = itemView._ys();

				// Items with null or empty lists are skipped, but lists of different lengths raise
				// a runtime error.
				if (xs != null && ys != null && xs.Count != 0 && ys.Count != 0)
				{

					if (xs.Count != ys.Count)
					{
						throw new RuntimeError(ErrorCode._Trendline_Data_Length_Not_Equal, xs.Count, ys.Count);
					}

					double? x1 = null, y1 = null, x2 = null, y2 = null;

					for (var j = 0; j < xs.Count; j++)
					{
						var x = xs.get(j);
						var y = ys.get(j);

						// Each bound applies only when given and is inclusive: startX 2 and endX 5
						// keep x values 2 and 5 but drop 6.
						if (startX != null && x < startX)
						{
							continue;
						}

						if (endX != null && x > endX)
						{
							continue;
						}

						if (startY != null && y < startY)
						{
							continue;
						}

						if (endY != null && y > endY)
						{
							continue;
						}

						// x1 and y1 track maxima, x2 and y2 track minima.
						x1 = x1 == null ? x : Math.max(x1, x);
						x2 = x2 == null ? x : Math.min(x2, x);
						y1 = y1 == null ? y : Math.max(y1, y);
						y2 = y2 == null ? y : Math.min(y2, y);
					}

					if (x1 != null && x2 != null && y1 != null && y2 != null)
					{
						// isNegative records whether the combined range has been seeded; if no
						// item contributes, the range is returned as newly constructed.
						if (isNegative == false)
						{
							all.maxX = x1;
							all.minX = x2;
							all.maxY = y1;
							all.minY = y2;

							isNegative = true;
						}
						else
						{
							all.maxX = Math.max(all.maxX, x1);
							all.minX = Math.min(all.minX, x2);
							all.maxY = Math.max(all.maxY, y1);
							all.minY = Math.min(all.minY, y2);
						}
					}
				}
			}

			return all;
		}

		public _CartesianTrendlineOverlayRangePolicy(ITrendlineCartesianOverlayView overlayView)
		{
			_overlayView = overlayView;
		}
	}
}
