/*
 * Two attachment agents work out where a data label attaches to its point and which base vectors
 * orient it: one for points with a bounding rectangle, one for sunburst or donut segments. Both
 * map the option's x and y placement through BELROVANLabelUtil to a position value, move the
 * anchor to an edge of the shape, and reverse base vectors when an axis far direction is negative.
 * As a side effect they may set the label shape's angle and junction layouter. The result is a
 * _BELROVANPointAttachmenInfo holding the anchor, the base vectors, and the swap and position
 * flags.
 */
using System;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;
using Math = GrapeCity.DataVisualization.TypeScript.Math;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// belrovanRectangleViewPointAttachmentAgent
    /// </summary>
    public class _BelrovanRectangleViewPointAttachmentAgent<TPointView> : _PointAttachmentAgent
        where TPointView : IPointView, IBoundingRectangle
    {
        private readonly TPointView _pointView;
        private readonly IGCESDataLabelOption _option;
        private readonly IRotatableLabelShapePrototype _shape;

        public _BelrovanRectangleViewPointAttachmentAgent(TPointView pointView, IGCESDataLabelOption option, IRotatableLabelShapePrototype shape)
        {
            _pointView = pointView;
            _option = option;
            _shape = shape;
            // The rectangle agent sets its junction layouter once, here; the sunburst agent
            // instead chooses one each time it computes attachment info for a visible segment.
            _shape._setJunctionLayouter(new _BELROVANLabelJunctionLayouter(_option, _shape));
        }

        protected IPointView _view()
        {
            return _pointView;
        }

        public override bool _filter(IQueryInterface obj)
        {
            // Every object is accepted.
            return true;
        }

        public override PointAttachInfo pointAttachmentInfo(IQueryInterface obj)
        {
            return pointAttachmentInfo(_pointView, _option.xPlacement, _option.yPlacement, _option.angle);
        }

        private bool isSwapAxes(IPlotView plotView)
        {
            // Only cartesian plots can report swapped axes; any other plot counts as unswapped.
            if (plotView is ICartesianPlotView)
            {
                return (plotView as ICartesianPlotView)._isSwapedAxes();
            }
            else
            {
                return false;
            }
        }

        PointAttachInfo pointAttachmentInfo(TPointView pointView, DataLabelAxisPlacement xPlacement, DataLabelAxisPlacement yPlacement, DataLabelAngleType angle)
        {
            var plotView = pointView._getPlotView();
            var refRect = pointView._getBoundingRectangle();
            // Without a bounding rectangle there is nothing to anchor to, so no attachment info is
            // returned.
            if (refRect == null)
            {
                return null;
            }

            var point = refRect.center;
            var swapped = isSwapAxes(plotView);
            // A positive x position moves the anchor to the right edge and a negative one to the
            // left edge, while zero keeps the center. With swapped axes x runs vertically, so top
            // or bottom is used instead. For example, unswapped with xpos > 0 and ypos < 0, the
            // anchor ends at (right, bottom).
            var xpos = BELROVANLabelUtil.xAxisPositionValue(pointView, xPlacement);
            if (xpos > 0)
            {
                if (!swapped)
                {
                    point.x = refRect.right;
                }
                else
                {
                    point.y = refRect.top;
                }
            }
            else if (xpos == 0)
            {

            }
            else
            {
                if (!swapped)
                {
                    point.x = refRect.left;
                }
                else
                {
                    point.y = refRect.bottom;
                }
            }

            // The y placement works the same way on the other axis: unswapped it chooses top or
            // bottom, swapped it chooses right or left.
            var ypos = BELROVANLabelUtil.yAxisPositionValue(pointView, yPlacement);
            if (ypos > 0)
            {
                if (!swapped)
                {
                    point.y = refRect.top;
                }
                else
                {
                    point.x = refRect.right;
                }
            }
            else if (ypos == 0)
            {

            }
            else
            {
                if (!swapped)
                {
                    point.y = refRect.bottom;
                }
                else
                {
                    point.x = refRect.left;
                }
            }
            // Tangent leaves the shape angle as it is. Otherwise the shape is rotated by -PI/16
            // exactly when one of "reversed tangent" and "axes swapped" holds but not both.
            if (angle != DataLabelAngleType.kTangent)
            {
                if (BELROVANLabelUtil.xor(angle == DataLabelAngleType.kReversedTangent, swapped))
                {
                    _shape._setAngle(-Math.PI / 16);
                }
            }

            // baseX and baseY follow the chart axes: they trade places when the axes are swapped,
            // then each is reversed if its axis far direction is negative. The info still receives
            // plain horizontal and vertical vectors as its first pair.
            var baseX = Vector.horizon();
            var baseY = Vector.vertical();
            if (swapped)
            {
                var tmp = baseX;
                baseX = baseY;
                baseY = tmp;
            }

            if (BELROVANLabelUtil.xAxisFarDirection(pointView) < 0)
            {
                baseX = baseX.reverse();
            }

            if (BELROVANLabelUtil.yAxisFarDirection(pointView) < 0)
            {
                baseY = baseY.reverse();
            }

            return new _BELROVANPointAttachmenInfo(point, Vector.horizon(), Vector.vertical(), baseX, baseY) { swapped = swapped, xposition = xpos, yposition = ypos };
        }
    }

    /// <summary>
    /// belrovanSunburstDonutPointViewAttachmentAgent
    /// </summary>
    public class _BelrovanSunburstDonutPointViewAttachmentAgent<TPointView> : _PointAttachmentAgent
        where TPointView : ISunburstPointView, IDonutView
    {
        private readonly IPointView _pointView;
        private readonly IGCESDataLabelOption _option;
        private readonly IRotatableLabelShapePrototype _shape;

        protected IPointView _view()
        {
            return _pointView;
        }

        public override bool _filter(IQueryInterface obj)
        {
            // Only sunburst point views are accepted, which matches the type check in
            // pointAttachmentInfo.
            return _view() is ISunburstPointView;
        }

        public override PointAttachInfo pointAttachmentInfo(IQueryInterface obj)
        {
            if (_pointView is ISunburstPointView)
            {
                var point = _pointView as ISunburstPointView;
                return pointAttachmentInfo(point, _option.xPlacement, _option.yPlacement, _option.angle);
            }

            return null;
        }

        public _BelrovanSunburstDonutPointViewAttachmentAgent(IPointView pointView, IGCESDataLabelOption option, IRotatableLabelShapePrototype shape)
        {
            _pointView = pointView;
            _option = option;
            _shape = shape;
        }

        private bool isSwapAxes(IPlotView plotView)
        {
            // Radial plots count as never swapped, so while this returns false the swapped
            // branches below are not taken.
            return false;
        }

        PointAttachInfo pointAttachmentInfo(ISunburstPointView pointView, DataLabelAxisPlacement xPlacement, DataLabelAxisPlacement yPlacement, DataLabelAngleType angle)
        {
            var plotView = pointView._getPlotView();
            // Hidden segments get no attachment info.
            if (!pointView._isVisible())
            {
                return null;
            }

            // The default angle is the start angle plus the sweep divided by 16; the y placement
            // below may move it to the start or end of the segment.
            var angle_ = pointView._getStartAngle() + pointView._getSweep() / 16;
            var swapped = isSwapAxes(plotView);
            double r = 0;

            // Unswapped, the x placement chooses the radius: outer for positive, inner for
            // negative, the midpoint for zero. For example, radius 100 and inner radius 60 give
            // 80.
            var xpos = BELROVANLabelUtil.xAxisPositionValue(pointView, xPlacement);
            if (xpos > 0)
            {
                if (swapped)
                {
                    angle_ = pointView._getStartAngle() + pointView._getSweep();
                }
                else
                {
                    r = pointView._getRadius();
                }
            }
            else if (xpos == 0)
            {
                r = (pointView._getRadius() + pointView._getInnerRadius()) / 2;
            }
            else
            {
                if (swapped)
                {
                    angle_ = pointView._getStartAngle();
                }
                else
                {
                    r = pointView._getInnerRadius();
                }
            }

            // Unswapped, the y placement chooses the angle: the segment end (start + sweep) for
            // positive, the start for negative, and the default angle for zero.
            var ypos = BELROVANLabelUtil.yAxisPositionValue(pointView, yPlacement);
            if (ypos > 0)
            {
                if (swapped)
                {
                    r = pointView._getRadius();
                }
                else
                {
                    angle_ = pointView._getStartAngle() + pointView._getSweep();
                }
            }
            else if (ypos == 0)
            {

            }
            else
            {
                if (swapped)
                {
                    r = pointView._getInnerRadius();
                }
                else
                {
                    angle_ = pointView._getStartAngle();
                }
            }

            // A radius of 0, for instance a negative x position on a segment with inner radius 0,
            // falls back to 70.
            if (r == 0)
            {
                r = 70;
            }

            _BELROVANPointAttachmenInfo info = null;

            // The anchor is the polar point at angle_ and r around the view center. baseTni points
            // along the radius, and baseTa is that direction turned by PI/16.
            var p = new _Point(pointView._getCenter().x + Math.cos(angle_) * r, pointView._getCenter().y + Math.sin(angle_) * r);
            var baseTni = new Vector(Math.cos(angle_), Math.sin(angle_));
            var baseTa = new Vector(Math.cos(angle_ + Math.PI / 16), Math.sin(angle_ + Math.PI / 16));

            if (swapped)
            {
                var t = baseTa;
                baseTa = baseTni;
                baseTni = t;
            }

            if (BELROVANLabelUtil.xAxisFarDirection(pointView) < 0)
            {
                baseTni = baseTni.reverse();
            }

            if (BELROVANLabelUtil.yAxisFarDirection(pointView) < 0)
            {
                baseTa = baseTa.reverse();
            }

            // Tangent labels get the radial horizontal layouter and keep their shape angle. The
            // info uses screen axes as its first pair and records the radial angle.
            if (angle == DataLabelAngleType.kTangent)
            {
                _shape._setJunctionLayouter(new _BELROVANRadialHorizontalLabelJunctionLayouter(_option, _shape));
                info = new _BELROVANPointAttachmenInfo(p, Vector.horizon(), Vector.vertical(), baseTni, baseTa) { radialAngle = angle_ };
            }
            else
            {
                var baseX = new Vector(Math.cos(angle_), Math.sin(angle_));
                var baseY = new Vector(Math.cos(angle_ - Math.PI / 16), Math.sin(angle_ - Math.PI / 16));

                // a is the angle between the radial direction and the horizontal. da gets -PI/16
                // under the same xor rule as the rectangle agent, then gains PI when cos(a + da)
                // is negative, turning the label half a turn. For example, a = PI with da = 0
                // gives cos = -1, so da becomes PI.
                var a = Vector.angle(baseX, Vector.horizon());
                var da = (double)0;
                if (BELROVANLabelUtil.xor(angle == DataLabelAngleType.kReversedTangent, swapped))
                {
                    da += -Math.PI / 16;
                }
                if (Math.cos(a + da) < 0)
                {
                    da += Math.PI;
                }

                _shape._setAngle(da);
                _shape._setJunctionLayouter(new _BELROVANRadialLabelJunctionLayouter(_option, _shape));

                info = new _BELROVANPointAttachmenInfo(p, baseX, baseY, baseTni, baseTa);
            }

            // Both branches set these flags on the info they built, and swapped is always false
            // here.
            info.swapped = swapped;
            info.xposition = xpos;
            info.yposition = ypos;

            return info;
        }
    }
}
