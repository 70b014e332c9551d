/*
 * Works out where a data label attaches to a radial bar (donut-shaped) point view and how it is
 * turned. pointAttachmentInfo works only when the stored view is an IBarRadialCartesianPointView.
 * It starts from the middle of the wedge and moves the anchor to the start or end angle, or to the
 * inner or outer radius, according to the x and y placement values and whether the axes are
 * swapped. It then builds offset directions and sets the label shape's angle and junction
 * layouter. Each call changes that shape before it returns a _BELROVANPointAttachmenInfo.
 */
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;
namespace GrapeCity.DataVisualization.Chart
{
    public class _BelrovanCartesianDonutPointViewAttachmentAgent<TPointView> : _PointAttachmentAgent where TPointView : ICartesianPointView, IDonutView {
        readonly IPointView pointView;
        readonly IGCESDataLabelOption option;
        readonly IRotatableLabelShapePrototype shape;
        protected IPointView _view() {
            return this.pointView;
        }
        /// <summary>
        /// The argument is ignored; only the stored view's type decides, which matches the check in
        /// pointAttachmentInfo.
        /// </summary>
        public override bool _filter(IQueryInterface obj) {
            return this._view() is IBarRadialCartesianPointView;
        }
        public override PointAttachInfo pointAttachmentInfo(IQueryInterface obj) {
            var view = this.pointView as IBarRadialCartesianPointView;
            if (this.pointView is IBarRadialCartesianPointView) {
                return this._getBarRadialCartesianPointAttachmentInfo(view, this.option.xPlacement, this.option.yPlacement, this.option.angle);
            }
            return null;
        }
        public _BelrovanCartesianDonutPointViewAttachmentAgent(IPointView pointView, IGCESDataLabelOption option, IRotatableLabelShapePrototype shape) {
            this.pointView = pointView;
            this.shape = shape;
            this.option = option;
        }
        /// <summary>
        /// Only a Cartesian plot view can report swapped axes; any other plot view counts as not
        /// swapped.
        /// </summary>
        bool _isSwappedAxes(IPlotView plotView) {
            if (plotView is ICartesianPlotView) {
                return (plotView as ICartesianPlotView)._isSwapedAxes();
            }
            return false;
        }
        PointAttachInfo _getBarRadialCartesianPointAttachmentInfo(IBarRadialCartesianPointView barPointView, DataLabelAxisPlacement horizontalPlacement, DataLabelAxisPlacement verticalPlacement, DataLabelAngleType angleType) {
            var plotView = barPointView._getPlotView(); // 支持swap axes
            // A hidden view gets no attachment, so the caller receives null.
            if (!barPointView._isVisible()) {
                return null;
            }
            // The default anchor is the wedge's middle, half the sweep past the start angle and
            // halfway between the two radii; for example, start 0, sweep π/2 and radii 40 and 100
            // give angle π/4 and distance 70.
            var angle = barPointView._getStartAngle() + barPointView._getSweep() / 2;
            var distance = (barPointView._getRadius() + barPointView._getInnerRadius()) / 2;
            var xAxisPosition = BELROVANLabelUtil.xAxisPositionValue(barPointView, horizontalPlacement);
            var swaped = this._isSwappedAxes(plotView);
            var yAxisPosition = BELROVANLabelUtil.yAxisPositionValue(barPointView, verticalPlacement);
            // Without swapped axes the x placement moves along the radius (outer for positive,
            // inner for negative); with swapped axes it moves along the angle (end for positive,
            // start for negative). Zero keeps the middle.
            if (xAxisPosition > 0) {
                if (swaped) {
                    angle = barPointView._getStartAngle() + barPointView._getSweep();
                }
                else {
                    distance = barPointView._getRadius();
                }
            }
            else if (xAxisPosition < 0) {
                if (swaped) {
                    angle = barPointView._getStartAngle();
                }
                else {
                    distance = barPointView._getInnerRadius();
                }
            }
            // The y placement mirrors the x rule: swapped axes move the radius, unswapped axes
            // move the angle.
            if (yAxisPosition != 0) {
                if (yAxisPosition > 0) {
                    if (swaped) {
                        distance = barPointView._getRadius();
                    }
                    else {
                        angle = barPointView._getStartAngle() + barPointView._getSweep();
                    }
                }
                else {
                    if (swaped) {
                        distance = barPointView._getInnerRadius();
                    }
                    else {
                        angle = barPointView._getStartAngle();
                    }
                }
            }
            // A zero distance, for example when a negative placement picks an inner radius of 0,
            // is replaced by 70.
            if (distance == 0) {
                distance = 70;
            }
            var point = barPointView._getPointCoordOnDonutShape(angle, distance);
            // v0 is tangent to the arc at the anchor angle and v1 points radially outward; they
            // become the two offset directions.
            var v0 = new Vector(Math.cos(angle + Math.PI / 2), Math.sin(angle + Math.PI / 2));
            var v1 = new Vector(Math.cos(angle), Math.sin(angle));
            var offsetDir0 = v0;
            var offsetDir1 = v1;
            // Swapped axes exchange which offset direction belongs to which axis.
            if (swaped) {
                var tmp = offsetDir0;
                offsetDir0 = offsetDir1;
                offsetDir1 = tmp;
            }
            // A negative far direction reverses the matching offset vector: offsetDir1 for the x
            // axis, offsetDir0 for the y axis.
            if (BELROVANLabelUtil.xAxisFarDirection(barPointView) < 0) {
                offsetDir1 = offsetDir1.reverse();
            }
            if (BELROVANLabelUtil.yAxisFarDirection(barPointView) < 0) {
                offsetDir0 = offsetDir0.reverse();
            }
            _BELROVANPointAttachmenInfo info;
            // Horizontal labels keep screen axes and carry the radial angle on the info; every
            // other angle type rotates the label instead.
            if (angleType == DataLabelAngleType.horizontal) {
                this.shape._setJunctionLayouter(new _BELROVANRadialHorizontalLabelJunctionLayouter(this.option, this.shape));
                info = new _BELROVANPointAttachmenInfo(point, Vector.horizon(), Vector.vertical(), offsetDir1, offsetDir0);
                info.radialAngle = angle;
            }
            else {
                var x0 = new Vector(Math.cos(angle), Math.sin(angle));
                var y0 = new Vector(Math.cos(angle - Math.PI / 2), Math.sin(angle - Math.PI / 2));
                var diff = Vector.angle(x0, Vector.horizon());
                var rad = 0d;
                // The rotation starts at -π/2 when exactly one of clockwise and swapped holds. It
                // gains π when cos(diff + rad) is negative; for example, diff π with rad 0 gives
                // cos π = -1, so rad becomes π.
                if (BELROVANLabelUtil.xor(angleType == DataLabelAngleType.clockwise, swaped)) {
                    rad += -Math.PI / 2;
                }
                if (Math.cos(diff + rad) < 0
                ) {
                    rad += Math.PI;
                }
                // This changes the shared shape, so the label's angle and layouter come from the
                // most recent call.
                this.shape._setAngle(rad);
                this.shape._setJunctionLayouter(new _BELROVANRadialLabelJunctionLayouter(this.option, this.shape));
                info = new _BELROVANPointAttachmenInfo(point, x0, y0, offsetDir1, offsetDir0);
            }
            info.swapped = swaped;
            info.xposition = xAxisPosition;
            info.yposition = yAxisPosition;
            return info;
        }
    }
}
