/*
 * Range policy that reports which edges of a reference band fall inside a requested window. Start
 * and end come from the overlay view and are ordered into min and max, so a reversed band behaves
 * like a forward one. A band on the Y axis fills minY and maxY; any other axis setting fills minX
 * and maxX, and edges outside the window stay unset.
 */
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class _CartesianReferenceBandOverlayRangePolicy : IOverlayRangePolicy
    {
        readonly IReferenceBandCartesianOverlayView _overlayView;

        public IOverlayRange getOverlayRange(
            double? startX = null, 
            double? endX = null, 
            double? startY = null, 
            double? endY = null
        )
        {
            _OverlayRange overlayRange = new _OverlayRange();
            IReferenceBandOverlayOption option = _overlayView._referenceBandOverlayDefinition()._option;
            // Example: start 40 and end 10 give max 40 and min 10. With startX 0 and endX 30, only
            // minX = 10 is set and maxX stays unset.
            double max = Math.max(_overlayView._start(), _overlayView._end());
            double min = Math.min(_overlayView._start(), _overlayView._end());

            // Any axis value other than Y, including the default, is handled as the X axis and
            // returns early.
            if ((option.axis != global::GrapeCity.DataVisualization.Options.AxisType.Y))
            {
                if (this._isInsideRange(max, startX, endX))
                {
                    overlayRange.maxX = max;
                }

                if (this._isInsideRange(min, startX, endX))
                {
                    overlayRange.minX = min;
                }

                return overlayRange;
            }

            if (this._isInsideRange(max, startY, endY))
            {
                overlayRange.maxY = max;
            }

            if (this._isInsideRange(min, startY, endY))
            {
                overlayRange.minY = min;
            }

            return overlayRange;
        }

        public _CartesianReferenceBandOverlayRangePolicy(IReferenceBandCartesianOverlayView overlayView)
        {
            this._overlayView = overlayView;
        }
        private bool _isInsideRange(double value, double? lower, double? upper)
        {
            // A null bound is open, and a value equal to a bound counts as inside.
            if (((lower != null) && (value < (double)lower)) || 
                ((upper != null) && (value > (double)upper)))
            {
                return false;
            }

            return true;
        }
    }
}
