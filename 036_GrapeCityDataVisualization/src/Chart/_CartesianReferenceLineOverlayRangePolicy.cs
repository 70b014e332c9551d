/*
 * Finds the smallest and largest reference-line values along the overlay's axis, ignoring lines
 * outside the requested window. The result fills only the X or the Y pair of the range, depending
 * on the option's axis.
 */
using System;
using GrapeCity.DataVisualization.TypeScript;
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
	public class _CartesianReferenceLineOverlayRangePolicy:IOverlayRangePolicy
	{
		private readonly IReferenceLineCartesianOverlayView overlayView;

		public IOverlayRange getOverlayRange(double? startX = null, double? endX = null, double? startY = null, double? endY = null)
		{
			var overlayRange = new _OverlayRange();
			double? max = null, min = null;
			var itemViews = overlayView._itemViews();
			var isXAxis = overlayView._referenceLineOverlayDefinition()._option.axis == AxisType.x;
			
			foreach (var eachOverlayItem in itemViews)
			{				
				var value = (eachOverlayItem as IReferenceLineCartesianOverlayItemView)._value();
						
				// Only the window bounds for the overlay's own axis filter values; null values are
				// never filtered.
				if (isXAxis && value != null && this._isOutOfRange((double)value, startX, endX))
					continue;

				if (!isXAxis && value != null && this._isOutOfRange((double)value, startY, endY))
					continue;
				
				var arr1 = new double?[] { max, value };
				var arr2= new double?[] { min, value };

				// The first value that is kept seeds both max and min. For values 3, 7 and 5 with
				// startX 4, the 3 is skipped, 7 sets both, and 5 lowers min to 5.
				if (max == null)
				{
					max = min = value;
				}
				else
                {
					max = GrapeCity.DataVisualization.TypeScript.Math.max(arr1);
					min = GrapeCity.DataVisualization.TypeScript.Math.min(arr2);
				}
			}

			if(isXAxis)
            {
				overlayRange.maxX = max;
				overlayRange.minX = min;
			}
            else
            {
				overlayRange.maxY = max;
				overlayRange.minY = min;
			}

			return overlayRange;
		}


		public _CartesianReferenceLineOverlayRangePolicy(IReferenceLineCartesianOverlayView overlayView)
		{
			this.overlayView = overlayView;
		}

		/// <summary>
		/// Both bounds are inclusive, and a null bound leaves that side open.
		/// </summary>
		private bool _isOutOfRange(double value, double? rangeStart, double? rangeEnd)
		{			
			if (rangeStart != null && value < (double)rangeStart)
				return true;
						
			if (rangeEnd != null && value > (double)rangeEnd)
				return true;
			
			return false;
		}
	}
}
