/*
 * Draws an ellipse inscribed in the box that the rectangle base annotation lays out, and draws
 * nothing while there is no connection point.
 */
namespace GrapeCity.DataVisualization.Chart
{

    public class _PositionEllipseAnnotation : _PositionRectangleAnnotation
    {
        public _PositionEllipseAnnotation()
        {
        }

        protected override void _renderAnnotation(IRender render, IRenderContext context)
        {
            IAnchoredTransformInfo anchoredTransformInfo =
            this._getMatrixTransformInfo() as IAnchoredTransformInfo;
            // Without a connection point the box is not anchored, so nothing is drawn.
            if (anchoredTransformInfo._getConnectionPoint() == null)
            {
                return;
            }
            render.beginTransform();
            double strokeWidth = this._strokeWidth();
            // The ellipse is centred in the box, and each radius is reduced by half the stroke
            // width. Example: left 10, top 20, width 100, height 40, stroke 4 gives centre (60,
            // 40) and radii 48 and 18.
            render.drawEllipse(anchoredTransformInfo._getLeft() + anchoredTransformInfo._getWidth() / 2.0,
            anchoredTransformInfo._getTop() + anchoredTransformInfo._getHeight() / 2.0,
            (anchoredTransformInfo._getWidth() - strokeWidth) / 2.0,
            (anchoredTransformInfo._getHeight() - strokeWidth) / 2.0, null, this._matrix);
            render.restoreTransform();
        }
    }
}
