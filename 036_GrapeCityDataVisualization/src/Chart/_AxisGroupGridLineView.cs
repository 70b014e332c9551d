/*
 * Draws one line for an axis group from the start and end points of the rotated line supplied at
 * construction. Nothing is drawn when that line is null, and both trailing style arguments to
 * drawLine are passed as null.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public class _AxisGroupGridLineView : _BaseView<IAxisView>, IAxisGroupGridLineView
    {
        private _RotatedLine _rotateLine;
        public _AxisGroupGridLineView(
            IAxisView axisView,
            _RotatedLine rotateLine
        ) : base(axisView) {
            _rotateLine = rotateLine;
        }

        public _RotatedLine _getRotateLine() {
            return _rotateLine;
        }

        protected override void _drawView(IRender render, IRenderContext context) {
            if(_getRotateLine() != null) {
                render.drawLine(_getRotateLine().startPoint.x, _getRotateLine().startPoint.y, _getRotateLine().endPoint.x, _getRotateLine().endPoint.y, null, null);
            }
        }
    }
}
