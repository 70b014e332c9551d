/*
 * Finds where a rectangular error bar attaches to a data point and reports it as a
 * PointAttachInfo, together with the group's x and y directions. The point view supplies the
 * geometry. A symbol point gives its rectangle's centre; any other point gives the middle of one
 * rectangle edge, chosen by axis swap, axis reversal and the point's sign. _onAttached then
 * records the overlay view on the point.
 */
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class _RectangularErrorBarPointAttachmentAgent : _PointAttachmentAgent
    {
        private readonly ICartesianPointView c;
        protected readonly IErrorBarXyCartesianOverlayItemView _overlayItem;

        public _RectangularErrorBarPointAttachmentAgent(ICartesianPointView pointView, IErrorBarXyCartesianOverlayItemView overlayItem)
        {
            this.c = pointView;
            this._overlayItem = overlayItem;
        }

        /// <summary>
        /// Returns false for the plot axis modes Both and XAxis, and true for every other mode.
        /// </summary>
        public override bool _filter(IQueryInterface obj)
        {
            var axisMode = this.c._getCartesianSeriesView()._getCartesianGroupView()._getCartesianPlotView()._getCartesianPlotDefinition()._getAxisMode();

            if (axisMode == AxisMode.Both || axisMode == AxisMode.XAxis)
            {
                return false;
            }


            return true;
        }

        public override PointAttachInfo pointAttachmentInfo(IQueryInterface obj)
        {
            var xyDir = AnnotationLib._getXYDirection(this._overlayItem._getCartesianGroupView());
            var connectionPoint = this._getConnectionPoint();
            // With no connection point there is no attach info.
            if (connectionPoint == null)
            {
                return null;
            }


            // The same x and y directions are passed for both direction pairs.
            return new PointAttachInfo(connectionPoint, xyDir.xDir, xyDir.yDir, xyDir.xDir, xyDir.yDir);
        }

        protected virtual IPoint _getConnectionPoint()
        {
            if (this.c is ISymbolCartesianPointView)
            {
                return this.a(this.c as ISymbolCartesianPointView);
            }


            return this.b(this.c);
        }

        private IPoint a(ISymbolCartesianPointView a)
        {
            return a._getRectangle().center;
        }

        /// <summary>
        /// E.g. unswapped, unreversed, positive point: false == false holds, so the top-centre
        /// point is used, and a negative point gets the bottom centre. With swapped axes the same
        /// test picks the midpoint of the right edge or the left edge instead.
        /// </summary>
        private IPoint b(ICartesianPointView a)
        {
            var currentPointRect = a._getRectangle();
            var cartesianPlotView = this._overlayItem._errorBarOverlayView()._getCartesianPlotView();

            if (cartesianPlotView._isSwapedAxes())
            {
                if (cartesianPlotView._reversed() == (a._isPositive() == false))
                {
                    return new _Point(x: currentPointRect.right, y: currentPointRect.top + currentPointRect.height / 2);
                }


                return new _Point(x: currentPointRect.left, y: currentPointRect.top + currentPointRect.height / 2);
            }


            if (cartesianPlotView._reversed() == (a._isPositive() == false))
            {
                return new _Point(x: currentPointRect.left + currentPointRect.width / 2, y: currentPointRect.top);
            }


            return new _Point(x: currentPointRect.left + currentPointRect.width / 2, y: currentPointRect.bottom);
        }

        public override void _onAttached(IOverlayItemView overlayItemView)
        {
            this.c._overlayItemViews().push(overlayItemView);
        }
    }
}
