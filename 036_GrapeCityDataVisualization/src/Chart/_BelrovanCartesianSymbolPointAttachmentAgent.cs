/*
 * Works out where a data label attaches to a symbol (marker) point view when the plot uses wedge
 * or radial axis mode. The symbol's angle is taken around the plot centre. The anchor starts at
 * the centre of the symbol's bounding rectangle and moves to one of its edges according to the
 * placement values and whether the axes are swapped. It is then rotated by that angle about the
 * rectangle's centre. The offset directions and label rotation follow the same rules as for radial
 * bars, and each call sets the label shape's angle and junction layouter.
 */
using GrapeCity.DataVisualization.TypeScript;
using GrapeCity.DataVisualization.Options;
namespace GrapeCity.DataVisualization.Chart
{
    public class _BelrovanCartesianSymbolPointAttachmentAgent<TPointView> : _PointAttachmentAgent where TPointView : ICartesianPointView, ISymbolView
    {
        readonly TPointView pointView;
        readonly IGCESDataLabelOption option;
        readonly IRotatableLabelShapePrototype shape;
        public _BelrovanCartesianSymbolPointAttachmentAgent(TPointView pointView, IGCESDataLabelOption option, IRotatableLabelShapePrototype shape) {
            this.pointView = pointView;
            this.shape = shape;
            this.option = option;
        }
        /// <summary>
        /// Walks from the point view through its series and group views to the Cartesian plot view.
        /// </summary>
        protected ICartesianPlotView _getCartesianPlotView(TPointView pointView) {
            return pointView._getCartesianSeriesView()._getCartesianGroupView()._getCartesianPlotView();
        }
        /// <summary>
        /// The argument is ignored; only the plot's axis mode decides, and only wedge and radial
        /// accept.
        /// </summary>
        public override bool _filter(IQueryInterface obj) {
            var pointView = this.pointView;
            var axisMode = pointView._getPlotView()._getDefinition()._plotConfigOption.axisMode;
            if (axisMode == AxisMode.wedge) {
                return true;
            }
            return axisMode == AxisMode.radial;
        }
        public override PointAttachInfo pointAttachmentInfo(IQueryInterface obj) {
            return this._getSymbolPointAttachmenInfo(this.pointView, this.option.xPlacement, this.option.yPlacement, this.option.angle);
        }
         /// <summary>
         /// Measures the direction from the plot centre to the symbol's centre against the
         /// horizontal with Vector.angle. A symbol exactly at the centre has no such direction, so
         /// the middle of the vertical radial axis's sweep is used instead.
         /// </summary>
         double _getSymbolAngle(TPointView pointView) {
            var plotView = this._getCartesianPlotView(pointView);
            var rect = pointView._getRectangle();
            var dir = rect.center;
            var angle = 0d;
            if (dir.equalsWith(plotView._getCenter())) {
                var verticalAxis = plotView._verticalAxisView() as IRadialAxisView;
                var start = verticalAxis._startAngle() + verticalAxis._sweep / 2;
                var point1 = new Vector(Math.cos(start), Math.sin(start));
                angle = Vector.angle(point1, Vector.horizon());

            }
            else {
                angle = Vector.angle(new Vector(dir.x - plotView._getCenter().x, dir.y - plotView._getCenter().y), Vector.horizon());
            }
            return angle;
        }
         PointAttachInfo _getSymbolPointAttachmenInfo(TPointView pointView, DataLabelAxisPlacement horizontalPlacement, DataLabelAxisPlacement verticalPlacement, DataLabelAngleType angleType) {
            var plotView = this._getCartesianPlotView(pointView);
            var bounding = pointView._getBoundingRectangle();
            // With no bounding rectangle there is nothing to anchor to, so null is returned.
            if (bounding == null) {
                return null;
            }
            var rad = this._getSymbolAngle(pointView);
            var swaped = plotView._isSwapedAxes();
            var rect = bounding;
            //计算pointview实际坐标
            var point = bounding.center;
            var xAxisPosition = BELROVANLabelUtil.xAxisPositionValue(pointView, horizontalPlacement);
            var yAxisPosition = BELROVANLabelUtil.yAxisPositionValue(pointView, verticalPlacement);
            // Without swapped axes the x placement picks the right or left edge and the y
            // placement the bottom or top; swapped axes exchange the two. For example, with left
            // 10, right 30 and unswapped axes, a positive x placement sets point.x to 30.
            if (xAxisPosition != 0) {
                if (xAxisPosition > 0) {
                    if (swaped) {
                        point.y = rect.bottom;
                    }
                    else {
                        point.x = rect.right;
                    }
                }
                else {
                    if (swaped) {
                        point.y = rect.top;
                    }
                    else {
                        point.x = rect.left;
                    }
                }
            }
            if (yAxisPosition != 0) {
                if (yAxisPosition > 0) {
                    if (swaped) {
                        point.x = rect.right;
                    }
                    else {
                        point.y = rect.bottom;
                    }
                }
                else {
                    if (swaped) {
                        point.x = rect.left;
                    }
                    else {
                        point.y = rect.top;
                    }
                }
            }
            // Rotates the edge point about the rectangle centre by the symbol's angle, so the
            // chosen edge turns with the symbol's direction from the plot centre.
            var m = new Matrix(null);
            ((IMatrix)m).translate(bounding.center.x - rect.center.x, bounding.center.y - rect.center.y);
            ((IMatrix)m).rotate(rad, rect.center);
            point = _MatrixUtility._transformPoint(m, point, null);
            // (angle is clockwise, at right is 0)
            var v0 = new Vector(Math.cos(rad), Math.sin(rad));
            var v1 = new Vector(Math.cos(rad + Math.PI / 2), Math.sin(rad + Math.PI / 2));
            _BELROVANPointAttachmenInfo info;
            // (x axis is like vertical axis,y axis is like horizontal axis)
            var offsetDir0 = (swaped) ? v0 : v1;
            var offsetDir1 = (swaped) ? v1 : v0;
            // A negative far direction reverses that axis's offset vector.
            if (BELROVANLabelUtil.xAxisFarDirection(pointView) < 0) {
                offsetDir1 = offsetDir1.reverse();
            }
            if (BELROVANLabelUtil.yAxisFarDirection(pointView) < 0) {
                offsetDir0 = offsetDir0.reverse();
            }
            // Horizontal labels keep screen axes and carry the angle on the info; every other
            // angle type rotates the label.
            if (angleType == DataLabelAngleType.horizontal) {
                this.shape._setJunctionLayouter(new _BELROVANRadialHorizontalLabelJunctionLayouter(this.option, this.shape));
                info = new _BELROVANPointAttachmenInfo(point, Vector.horizon(), Vector.vertical(), offsetDir1, offsetDir0);
                info.radialAngle = rad;
            }
            else {
                var xBaseDirection = new Vector(Math.cos(rad), Math.sin(rad));
                var yBaseDirection = new Vector(Math.cos(rad - Math.PI / 2), Math.sin(rad - Math.PI / 2));
                var diff = Vector.angle(xBaseDirection, Vector.horizon());
                var rad1 = 0d;
                // The rotation starts at -π/2 when exactly one of clockwise and swapped holds, and
                // gains π when cos(diff + rad1) is negative.
                if (BELROVANLabelUtil.xor(angleType == DataLabelAngleType.clockwise, swaped)) {
                    rad1 += -Math.PI / 2;
                }
                if (Math.cos(diff + rad1) < 0) {
                    rad1 += Math.PI;
                }
                // This changes the shared shape as a side effect of computing the attachment.
                this.shape._setAngle(rad1);
                this.shape._setJunctionLayouter(new _BELROVANRadialLabelJunctionLayouter(this.option, this.shape));
                info = new _BELROVANPointAttachmenInfo(point, xBaseDirection, yBaseDirection, offsetDir1, offsetDir0);
            }
            // The info carries the swap flag and both placement values as well as the anchor and
            // directions.
            info.swapped = swaped;
            info.xposition = xAxisPosition;
            info.yposition = yAxisPosition;
            return info;
        }
    }
}
