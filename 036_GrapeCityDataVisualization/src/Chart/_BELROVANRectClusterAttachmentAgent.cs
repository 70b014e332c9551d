/*
 * Finds where a cluster label attaches on a rectangular stacked bar and how it is oriented. The
 * constructor stores the cluster, option and shape, and installs the junction layouter once.
 * pointAttachmentInfo passes the option's placements and angle type to _getPointInfo. That method
 * moves from the rectangle's center to edges chosen by placement and swap state, may rotate the
 * shape, and returns the point with axis direction vectors.
 */
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class _BELROVANRectClusterAttachmentAgent : _PointAttachmentAgent
    {
        private readonly IStackClusterView _view;
        private readonly GrapeCity.DataVisualization.Options.IGCESDataLabelOption _option;
        private readonly IRotatableLabelShapePrototype _shape;

        public override bool _filter(IQueryInterface obj)
        {
            // Depends only on the stored view's concrete type; the argument is ignored.
            return _view is _StackBarCluster;
        }

        public override PointAttachInfo pointAttachmentInfo(IQueryInterface obj)
        {
            return _getPointInfo(_view as IStackBarCluster, _option.xPlacement, _option.yPlacement,_option.angle);
        }

        public _BELROVANRectClusterAttachmentAgent(IStackClusterView cluster, GrapeCity.DataVisualization.Options.IGCESDataLabelOption option, IRotatableLabelShapePrototype shape)
        {
            this._option = option;
            this._view = cluster;
            this._shape = shape;
            // The layouter is installed once here, unlike the radial agent, which sets it on each
            // call.
            this._shape._setJunctionLayouter(new _BELROVANLabelJunctionLayouter(this._option,this._shape));
        }

        protected PointAttachInfo _getPointInfo(IStackBarCluster view,
            DataLabelAxisPlacement xplacement,
            DataLabelAxisPlacement yplacement,
            DataLabelAngleType angleType)
        {
            var plot = view._plotView();
            var rect = view._rectangle();
            if (!view._visible())
            {
                return null;
            }

            // The label starts at the rectangle's center and is shifted to edges below.
            var point= rect.center;
            
            bool swaped = plot._isSwapedAxes();
            var xposition = BELROVANClusterLabelUtil.xAxisPositionValue(view, xplacement);
            var yposition = BELROVANClusterLabelUtil.yAxisPositionValue(view, yplacement);
            // Unswapped, x placement picks the right or left edge; swapped, it picks top or
            // bottom. For left 10, right 50, top 0, bottom 30, the center (30,15) with positive x
            // unswapped becomes (50,15).
            if (xposition != 0)
            {
                if (xposition > 0)
                {
                    if (swaped)
                    {
                        point.y = rect.top;
                    }
                    else
                    {
                        point.x = rect.right;
                    }
                }
                else
                {
                    if (swaped)
                    {
                        point.y = rect.bottom;
                    }
                    else
                    {
                        point.x = rect.left;
                    }
                }
            }
            // Y placement moves the other coordinate, so the two placements combine to reach a
            // corner.
            if (yposition != 0)
            {
                if (yposition > 0)
                {
                    if (swaped)
                    {
                        point.x = rect.right;
                    }
                    else
                    {
                        point.y = rect.top;
                    }
                }
                else
                {
                    if (swaped)
                    {
                        point.x = rect.left;
                    }
                    else
                    {
                        point.y = rect.bottom;
                    }
                }
            }
            
            // A −π/2 rotation is set only for non-horizontal labels when exactly one of normal
            // angle type or swapped axes holds; otherwise the shape's angle is left as it was.
            if (angleType != DataLabelAngleType.horizontal)
            {
                if (BELROVANLabelUtil.xor(angleType == DataLabelAngleType.normal ,swaped))
                {
                    this._shape._setAngle(-Math.PI/2);
                }
            }

            // h and v start as screen axes, exchange roles when axes are swapped, and are reversed
            // where the axis's far direction is negative.
            var h = Vector.horizon();
            var v = Vector.vertical();
            if (swaped)
            {
                Vector temp;
                temp = h;
                h = v;
                v = temp;
            }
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
            // The label frame stays on screen axes, while h and v carry the axis-relative
            // directions.
            return new _BELROVANPointAttachmenInfo(point,Vector.horizon(),Vector.vertical(), h, v) {swapped = swaped,xposition = xposition,yposition = yposition};
        }
    }
}
