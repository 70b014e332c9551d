/*
 * Finds where a cluster label attaches on a radial stacked bar and how it is oriented. The
 * constructor stores the cluster view, label option and label shape. pointAttachmentInfo passes
 * the option's x and y placement and angle type to _getPointInfo. That method picks an angle and a
 * radius on the sector, converts them to a point, and builds axis direction vectors. As a side
 * effect it sets the shape's junction layouter, and for non-horizontal labels also its rotation,
 * so the shared shape changes on every call.
 */
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class _BELROVANRadialClusterAttachmentAgent : _PointAttachmentAgent
    {
        private readonly GrapeCity.DataVisualization.Options.IGCESDataLabelOption _option;
        private readonly IRotatableLabelShapePrototype _shape;
        private readonly IStackClusterView _view;

        /// <summary>
        /// The argument is ignored; the result depends only on the concrete type of the stored
        /// view.
        /// </summary>
        public override bool _filter(IQueryInterface obj)
        {
            return _view is _StackRadialBarCluster;
        }

        public override PointAttachInfo pointAttachmentInfo(IQueryInterface obj)
        {
            // The view is cast with as, so a view that is not an IStackRadialBarCluster reaches
            // _getPointInfo as null; _filter tests for the concrete _StackRadialBarCluster.
            return _getPointInfo(_view as IStackRadialBarCluster, _option.xPlacement, _option.yPlacement,_option.angle);
        }

        public _BELROVANRadialClusterAttachmentAgent(IStackClusterView pointView, GrapeCity.DataVisualization.Options.IGCESDataLabelOption option, IRotatableLabelShapePrototype shape)
        {
            this._view = pointView;
            this._option = option;
            this._shape = shape;
        }

        /// <summary>
        /// Views that are not cartesian are treated as unswapped.
        /// </summary>
        bool _isSwapedAxes(IPlotView a)
        {
            if (a is ICartesianPlotView)
            {
                return (a as ICartesianPlotView)._isSwapedAxes();
            }

            return false;
        }

        protected PointAttachInfo _getPointInfo(IStackRadialBarCluster view,
            DataLabelAxisPlacement xplacement,
            DataLabelAxisPlacement yplacement,
            DataLabelAngleType angleType)
        {
            var plot = view._plotView();
            // A hidden cluster produces no attachment info.
            if (!view._visible())
            {
                return null;
            }

            // The default point is the middle of the sector: start 0 and sweep π/2 give angle π/4,
            // and radius 100 with inner radius 40 gives 70.
            double angle = view._startAngle()+view._sweep()/2;
            bool swaped = _isSwapedAxes(plot);
            double xposition = BELROVANClusterLabelUtil.xAxisPositionValue(view, xplacement);
            double yposition = BELROVANClusterLabelUtil.yAxisPositionValue(view, yplacement);
            double radius = (view._radius() + view._innerRadius()) / 2;
            // Without swapped axes, x placement moves along the radius (positive to the outer
            // radius, negative to the inner). With swapped axes it moves along the angle (positive
            // to the sweep's end, negative to its start). Zero keeps the middle.
            if (xposition != 0) {
                if (xposition > 0)
                {
                    if (swaped)
                    {
                        angle = view._startAngle()+view._sweep();
                    }
                    else
                    {
                        radius = view._radius();
                    }
                }
                else
                {
                    if (swaped)
                    {
                        angle = view._startAngle();
                    }
                    else
                    {
                        radius = view._innerRadius();
                    }
                }
            }
            // Y placement drives the other dimension, so x and y never set the same one.
            // Unswapped, y moves the angle; swapped, y moves the radius.
            if (yposition != 0) {
                if (yposition > 0)
                {
                    if (swaped)
                    {
                        radius = view._radius();
                    }
                    else
                    {
                        angle = view._startAngle()+view._sweep();
                    }
                }
                else
                {
                    if (swaped)
                    {
                        radius = view._innerRadius();
                    }
                    else
                    {
                        angle = view._startAngle();
                    }
                }
            }

            // The cluster converts the polar pair to a point; a null result gives no attachment.
            IPoint point = view._getPointCoordOnStackRadialBarCluster(angle,radius);
            if (point == null)
            {
                return null;
            }

            // h points outward along the radius and v runs tangentially at +90°; with swapped axes
            // they exchange roles so h still follows the x axis.
            var h = new Vector(Math.cos(angle),
                Math.sin(angle));
            var v = new Vector(Math.cos(angle + Math.PI / 2),
                Math.sin(angle + Math.PI / 2));
            Vector temp;
            if (swaped)
            {
                temp = h;
                h = v;
                v = temp;
            }
            // A negative far direction reverses the matching vector, so h and v always point
            // toward each axis's far side.
            var hDirection = BELROVANClusterLabelUtil.xAxisFarDirection(view);
            var vDirection = BELROVANClusterLabelUtil.yAxisFarDirection(view);
            if (hDirection < 0)
            {
                h = h.reverse();
            }
            if (vDirection < 0)
            {
                v = v.reverse();
            }

            _BELROVANPointAttachmenInfo info;
            // Horizontal labels keep screen axes for their own frame, record the radial angle, and
            // use the horizontal junction layouter; the shape's rotation is not set in this
            // branch.
            if (angleType == DataLabelAngleType.horizontal)
            {
                this._shape._setJunctionLayouter(new _BELROVANRadialHorizontalLabelJunctionLayouter(this._option, this._shape));
                info = new _BELROVANPointAttachmenInfo(point,Vector.horizon(),Vector.vertical(),h, v){radialAngle = angle};
            }
            else
            {
                // radialV is rotated by −90°, the opposite turn from v above.
                var radialH = new Vector(Math.cos(angle),
                    Math.sin(angle));
                var radialV = new Vector(Math.cos(angle - Math.PI / 2),
                    Math.sin(angle - Math.PI / 2));
                var a = Vector.angle(radialH,Vector.horizon());
                var offset = 0.0;
                // The label turns a quarter turn when exactly one of normal angle type or swapped
                // axes holds.
                if (BELROVANLabelUtil.xor(angleType == DataLabelAngleType.normal , swaped))
                {
                    offset = -Math.PI / 2;
                }
                // If the rotated direction points left (negative cosine), a half turn is added so
                // the text is not drawn upside down.
                if (Math.cos(a+offset) < 0)
                {
                    offset += Math.PI;
                }
                this._shape._setAngle(offset);
                this._shape._setJunctionLayouter(new _BELROVANRadialLabelJunctionLayouter(this._option, this._shape));
                info = new _BELROVANPointAttachmenInfo(point, radialH, radialV, h, v);
            }

            // Swap state and both placement values are stored on the info.
            info.swapped = swaped;
            info.xposition = xposition;
            info.yposition = yposition;
            return info;
        }
    }
}
