/*
 * Works out the color of a cartesian point by falling back from the point's legend color to its
 * series color, and then to the palette's default color. Point views that are not cartesian are
 * rejected with a RuntimeError.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public class _CartesianPointColorBuilder<TPointView> : _PointColorBuilder<TPointView>
        where TPointView : ICartesianPointView
    {
        protected override TPointView _toPointView(IPointView pointView) {
            if (pointView is ICartesianPointView) {
                return (TPointView)pointView;
            }
            throw new RuntimeError(ErrorCode.PointColorBuilder_Unsupported_PointView_Type);
        }

        protected override IColor _calculateColor(TPointView pointView) {
            IColor color = pointView._getLegendColor();
            if (color == null) {
                // Reached only when the point has no legend color.
                color = pointView._getCartesianSeriesView().color;
                if (color == null) {
                    color = pointView._getPlotView()._getDefinition()._paletteColorProvider._defaultColor();
                }
            }
            return color;
        }
    }
}
