/*
 * Computes the data range an error-bar overlay covers in a Cartesian chart, so the overlay can
 * extend the plot's X or Y extent. For each group of the overlay view it optionally drops item
 * views whose point falls outside the given window, asks the group for a [min, max] pair over the
 * rest, and merges these pairs into one result. Whether the pair is written to the Y or the X
 * fields depends on the overlay view's Y-relation flag, which is read once per call.
 */
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
  public class _CartesianErrorBarOverlayRangePolicy : IOverlayRangePolicy
  {
    private readonly IErrorBarCartesianOverlayView _overlayView;

    /// <summary>
    /// Each bound is optional; a null bound leaves that side open, and with all four null no
    /// filtering is done.
    /// </summary>
    public IOverlayRange getOverlayRange(double? startX = null, double? endX = null, double? startY = null, double? endY = null)
    {
      _OverlayRange result = new _OverlayRange();

      var isYRelated = _overlayView._isYRelated();

      bool first = true;
      foreach (var actor1 in _overlayView._groups())
      {
        var overlayItemViews = actor1._itemViews();

        // The filter checks an item only on axes where the point has a value: X uses the X scale
        // value, and Y uses only the upper Y value.
        if (startX != null || endX != null || startY != null || endY != null)
          overlayItemViews = ArrayExtension.filter(overlayItemViews, itemView => {

            var pointView = itemView._pointView();
            var groupView = pointView._getCartesianSeriesView()._getCartesianGroupView();

            var xScaleValue = groupView._getXScaleValue(pointView);

            if (xScaleValue != null)
            {
              if (!isInRange((double)xScaleValue, startX, endX))
              {
                return false;
              }
            }

            var yScaleValue = groupView._getYScaleValue(pointView);

            if (yScaleValue.upperY != null)
            {
              if (!isInRange((double)yScaleValue.upperY, startY, endY))
              {
                return false;
              }
            }

            return true;
          });

        // The group computes its own range from the kept item views; a null range means the group
        // contributes nothing.
        var range = actor1._range(overlayItemViews);

        if (range != null)
        {
          var min = ArrayExtension.get(range, 0);
          var max = ArrayExtension.get(range, 1);

          // The first non-null range seeds the result and later ranges widen it; for ranges [2, 5]
          // then [1, 4] the result becomes min 1, max 5. If no group yields a range, the result is
          // returned without any min or max assigned here.
          if (first)
          {
            if (isYRelated)
            {
              result.minY = min;
              result.maxY = max;
            }
            else
            {
              result.maxX = max;
              result.minX = min;
            }

            first = false;
          }
          else
          {
            if (isYRelated)
            {
              result.maxY = Math.max(result.maxY, max);
              result.minY = Math.min(result.minY, min);
            }
            else
            {
              result.maxX = Math.max(result.maxX, max);
              result.minX = Math.min(result.minX, min);
            }
          }
        }
      }

      return result;
    }

    public _CartesianErrorBarOverlayRangePolicy(IErrorBarCartesianOverlayView overlayView)
    {
      _overlayView = overlayView;
    }

    /// <summary>
    /// Bounds are inclusive, and a null bound never excludes; for val 3 with min null and max 2,
    /// the value is out of range.
    /// </summary>
    private bool isInRange(double val, double? _min, double? _max)
    {
      if ((_min != null && val < _min) || (_max != null && val > _max))
        return false;
      return true;
    }
  }
}
