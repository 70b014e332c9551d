/*
 * Puts a floating label's junction at the left edge of its box, halfway down, mapped through the
 * given matrix; a box with left 10, top 20 and height 8 gives (10, 24) before the transform.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public class _BELROVANSwappedBarFloatingJunctionLayouter : IJunctionLayouter
    {
        private readonly _LabelShape _shape;

        public _BELROVANSwappedBarFloatingJunctionLayouter(GrapeCity.DataVisualization.Options.IGCESSwappedBarFloatingDataLabelOption option, _LabelShape shape)
        {
            this._shape = shape;
        }

        public IPoint _getJunction(IMatrix matrix, PointAttachInfo info)
        {
            var rect = this._shape._box();

            return _MatrixUtility._transformPoint(matrix, new _Point(rect.left, rect.top + rect.height / 2), null);
        }
    }
}
