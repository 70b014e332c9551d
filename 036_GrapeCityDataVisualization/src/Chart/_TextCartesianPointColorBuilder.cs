/*
 * Chooses the color of a text point in a cartesian plot by taking the first non-null of three
 * candidates: the point's legend color, then its series view color, then the default style color.
 * Point views that are not text cartesian views raise a runtime error.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public class _TextCartesianPointColorBuilder<TPointView> : _CartesianPointColorBuilder<TPointView> where TPointView : ITextCartesianPointView
    {
        protected override TPointView _toPointView(IPointView pointView)
        {
            if (pointView is ITextCartesianPointView)
            {
                return (TPointView)pointView;
            }
            throw new RuntimeError(ErrorCode.SeriesViewMustBeCartesianPointView);
        }

        protected override IColor _calculateColor(TPointView pointView)
        {
            var color = pointView._getLegendColor();
            if (color == null)
            {
                color = pointView._getCartesianSeriesView().color;
            }
            if (color == null)
            {
                color = _CssColor._defaultStyleColor();
            }
            return color;
        }
    }
}
