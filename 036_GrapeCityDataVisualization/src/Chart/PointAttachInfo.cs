/*
 * Works out where a data label attaches to a chart point and which directions it may extend in.
 * There is one agent per geometry: donut and pie sectors of a radial bar view, rectangles in a
 * cartesian plot, and sunburst sectors. Each pointAttachmentInfo queries the passed object for
 * IAnnotationPosition and returns null without it. Otherwise the agent turns placement and
 * position into an anchor point and two direction vectors, plus default directions from
 * AnnotationLib._getXYDirection, all packed into a PointAttachInfo. The _filter overrides decide
 * applicability: donut for unswapped axes, pie for swapped axes, rectangle only in
 * AxisMode.Default. The sunburst agent does not override _filter.
 */
using System;
using System.Collections.Generic;
using GrapeCity.DataVisualization.Options;
using Math = GrapeCity.DataVisualization.TypeScript.Math;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// 圆环图空间的基础组件
    /// </summary>
    public class _DonutPointAttachmentAgent : _PointAttachmentAgent
    {
        private readonly IBarRadialCartesianPointView _view;
        public _DonutPointAttachmentAgent(IBarRadialCartesianPointView pointView)
        {
            _view = pointView;
        }

        protected IBarRadialCartesianPointView _pointView()
        {
            return _view;
        }

        public override bool _filter(IQueryInterface obj)
        {
            var _pointView = this._pointView();
            // The cast result is used without a null check, so this filter expects the point's
            // plot view to be a cartesian plot view.
            var plotView = _pointView._getPlotView() as ICartesianPlotView;

            // Swapped axes are handled by the pie agent, whose _filter applies the opposite test.
            if (plotView._isSwapedAxes())
                return false;
            var axisMode = plotView._getCartesianPlotDefinition()._getAxisMode();
            // Single-axis plots get no donut attachment, whatever the axis swapping.
            if (axisMode == AxisMode.Xonly ||
                axisMode == AxisMode.Yonly)
                return false;
            return true;
        }

        public override PointAttachInfo pointAttachmentInfo(IQueryInterface obj)
        {
            // The annotation position supplies both placement and position; without it there is no
            // attachment.
            if (_queryInterface(obj, "IAnnotationPosition") is IAnnotationPosition annotationPosition)
            {
                return _convertToAttachPoint(_pointView(), annotationPosition.placement, annotationPosition.position);
            }

            return null;
        }

        private PointAttachInfo _convertToAttachPoint(IBarRadialCartesianPointView attachment, Placement placement, AnnotationPosition position)
        {
            // Auto anchors in the sector's middle. For example, start 0 and sweep π/2 give
            // midAngle π/4, and inner radius 40 with outer radius 100 gives rad 40 + 30 = 70.
            if (position == AnnotationPosition.Auto)
            {
                var midAngle = attachment._getStartAngle() + attachment._getSweep()/2d;
                Vector xDir;
                Vector yDir;
                // The reversed flag of the vertical radial axis chooses which vector is negated.
                // When reversed, the radial vector points away from the centre and the tangent is
                // flipped; otherwise the radial vector is flipped to point inward.
                if ((attachment._getCartesianSeriesView()._getCartesianGroupView()._verticalAxisView() as IRadialAxisView)._scaleModel._getReversed())
                {
                    xDir = new Vector(Math.cos(midAngle),
                                      Math.sin(midAngle));
                    yDir = new Vector(Math.cos(midAngle + Math.PI/2),
                                      Math.sin(midAngle + Math.PI/2)).reverse();
                }
                else
                {
                    xDir = new Vector(Math.cos(midAngle),
                                      Math.sin(midAngle)).reverse();
                    yDir = new Vector(Math.cos(midAngle + Math.PI/2),
                                      Math.sin(midAngle + Math.PI/2));
                }
                var rad = attachment._getInnerRadius() +
                          ((attachment._getRadius() - attachment._getInnerRadius())/2);
                var point = attachment._getPointCoordOnDonutShape(midAngle, rad);
                var d = AnnotationLib._getXYDirection(attachment._getCartesianSeriesView()._getCartesianGroupView(), midAngle);
                return new PointAttachInfo(point, xDir, yDir, d.xDir, d.yDir);
            }

            // Any position other than Auto ignores the sector middle and attaches to a side chosen
            // by placement.
            return _convertToSideAttachPoint(attachment, placement);
        }

        private PointAttachInfo _convertToSideAttachPoint(IBarRadialCartesianPointView attachment, Placement placement)
        {
            // Top and Bottom map to the outer or inner arc through the horizontal axis's reversed
            // flag. Not reversed, Top gives true != false, so the outer radius; reversed, Bottom
            // reaches the outer radius instead.
            if (placement == Placement.Top || placement == Placement.Bottom)
            {
                if ((attachment._getCartesianSeriesView()._getCartesianGroupView()._horizontalAxisView() as IRadialAxisView)._scaleModel._getReversed() !=
                    (placement == Placement.Top))
                {
                    var rad = (attachment._getRadius());
                    var midAngle = attachment._getStartAngle()+attachment._getSweep()/2d;
                    var d = AnnotationLib._getXYDirection(attachment._getCartesianSeriesView()._getCartesianGroupView(), midAngle);
                    // On the outer arc the tangent is the first direction and the outward radial
                    // the second.
                    var xDir = new Vector(Math.cos(midAngle + Math.PI/2),
                                          Math.sin(midAngle + Math.PI/2));
                    var yDir = new Vector(Math.cos(midAngle),
                                          Math.sin(midAngle));
                    var point = attachment._getPointCoordOnDonutShape(midAngle, rad);
                    return new PointAttachInfo(point, xDir, yDir, d.xDir, d.yDir);
                }
                else
                {
                    var rad = (attachment._getInnerRadius());
                    var midAngle = attachment._getStartAngle()+attachment._getSweep()/2d;
                    var d = AnnotationLib._getXYDirection(attachment._getCartesianSeriesView()._getCartesianGroupView(), midAngle);
                    // On the inner arc both vectors are negated, so the second direction points
                    // toward the centre.
                    var xDir = new Vector(Math.cos(midAngle + Math.PI/2),
                                          Math.sin(midAngle + Math.PI/2)).reverse();
                    var yDir = new Vector(Math.cos(midAngle),
                                          Math.sin(midAngle)).reverse();
                    var point = attachment._getPointCoordOnDonutShape(midAngle, rad);
                    return new PointAttachInfo(point, xDir, yDir,d.xDir, d.yDir);
                }
            }
            else
            {
                // Only Left, Right and Auto reach this branch. Right means clockwise, and Auto
                // takes clockwise from the point's sign.
                bool clockwise = placement == Placement.Right;
                if (placement == Placement.Auto)
                    clockwise = attachment._isPositive();

                // The ! negates only the reversed flag. With the axis not reversed and placement
                // Right, !false == true selects the end edge; a reversed axis swaps the edges.
                if (!(attachment._getCartesianSeriesView()._getCartesianGroupView()._verticalAxisView() as IRadialAxisView)._scaleModel._getReversed() ==
                    clockwise)
                {
                    // The end edge lies at start + sweep, with no halving. The anchor sits midway
                    // between the inner and outer radius on that edge.
                    var midAngle = attachment._getStartAngle()+attachment._getSweep();
                    var xDir = new Vector(Math.cos(midAngle),
                                          Math.sin(midAngle)).reverse();
                    var yDir = new Vector(Math.cos(midAngle + Math.PI/2),
                                          Math.sin(midAngle + Math.PI/2));

                    var point = attachment._getPointCoordOnDonutShape(midAngle, (attachment._getInnerRadius() + attachment._getRadius())/2);
                    var d = AnnotationLib._getXYDirection(attachment._getCartesianSeriesView()._getCartesianGroupView(), midAngle);
                    return new PointAttachInfo(point, xDir, yDir, d.xDir, d.yDir);
                }
                else
                {
                    // The start edge mirrors the end-edge case. Here the radial vector is kept and
                    // the tangent is negated.
                    var startAngle = attachment._getStartAngle();
                    var xDir = new Vector(Math.cos(startAngle),
                                          Math.sin(startAngle));
                    var yDir = new Vector(Math.cos(startAngle + Math.PI/2),
                                          Math.sin(startAngle + Math.PI/2)).reverse();

                    // The anchor again sits at the ring's mid radius, this time on the start
                    // angle.
                    var point = attachment._getPointCoordOnDonutShape(startAngle, (attachment._getInnerRadius() + attachment._getRadius())/2);
                    var d = AnnotationLib._getXYDirection(attachment._getCartesianSeriesView()._getCartesianGroupView(), startAngle);
                    return new PointAttachInfo(point, xDir, yDir, d.xDir, d.yDir);
                }
            }
        }
    }

    /// <summary>
    /// 饼图空间的基础组件
    /// </summary>
    public class _PiePointAttachmentAgent : _PointAttachmentAgent
    {
        private readonly IBarRadialCartesianPointView _view;
        public _PiePointAttachmentAgent(IBarRadialCartesianPointView pointView)
        {
            _view = pointView;
        }

        protected IBarRadialCartesianPointView _pointView()
        {
            return _view;
        }

        public override bool _filter(IQueryInterface obj)
        {
            var _pointView = this._pointView();
            var plotView = _pointView._getPlotView() as ICartesianPlotView;

            // The inverse of the donut test: only plots with swapped axes get pie attachments.
            if (!plotView._isSwapedAxes())
                return false;
            var axisMode = plotView._getCartesianPlotDefinition()._getAxisMode();
            if (axisMode == AxisMode.Xonly ||
                axisMode == AxisMode.Yonly)
                return false;
            return true;
        }

        public override PointAttachInfo pointAttachmentInfo(IQueryInterface obj)
        {
            if (_queryInterface(obj, "IAnnotationPosition") is IAnnotationPosition annotationPosition)
            {
                // Placement is not passed on; the pie agent chooses only a radius, never a side
                // edge.
                return _convertToAttachPoint(_pointView(), annotationPosition.position);
            }

            return null;
        }

        private PointAttachInfo _convertToAttachPoint(IBarRadialCartesianPointView attachment, AnnotationPosition position)
        {
            var midAngle = attachment._getStartAngle() + attachment._getSweep()/2d;
            double rad;
            // Auto uses the ring middle, IsOutside uses the inner radius, and every other position
            // uses the outer radius.
            if (position == AnnotationPosition.Auto)
            {
                rad = attachment._getInnerRadius() +
                          ((attachment._getRadius() - attachment._getInnerRadius())/2);
            }
            else if (position == AnnotationPosition.IsOutside)
            {
                rad = attachment._getInnerRadius();
            }
            else
            {
                rad = attachment._getRadius();
            }

            var point = attachment._getPointCoordOnDonutShape(midAngle, rad);
            var d = AnnotationLib._getXYDirection(attachment._getCartesianSeriesView()._getCartesianGroupView(), midAngle);
            // The attach directions and the default directions are the same pair, both computed
            // from _getXYDirection at the mid-angle.
            return new PointAttachInfo(point, d.xDir, d.yDir, d.xDir, d.yDir);
        }
    }

    /// <summary>
    /// 笛卡尔空间的基础组件
    /// </summary>
    public class _RectangleCartesianViewPointAttachmentAgent<TPointView> :
        _PointAttachmentAgent
        where TPointView : ICartesianPointView, IRectangleView
    {
        private readonly TPointView _pointView;
        public _RectangleCartesianViewPointAttachmentAgent(TPointView pointView)
        {
            _pointView = pointView;
        }
        public override bool _filter(IQueryInterface obj)
        {
            var _pointView = this._pointView;
            // Only AxisMode.Default passes this filter; single-axis modes and any other mode are
            // rejected.
            var axisMode = _pointView._getCartesianSeriesView()._getCartesianGroupView()._getCartesianPlotView()
                ._getCartesianPlotDefinition()._getAxisMode();
            if (axisMode == AxisMode.Xonly ||
                    axisMode == AxisMode.Yonly)
                return false;
            if (axisMode == AxisMode.Default)
                return true;
            return false;
        }

        public override PointAttachInfo pointAttachmentInfo(IQueryInterface obj)
        {
            if (_queryInterface(obj, "IAnnotationPosition") is IAnnotationPosition annotationPosition)
            {
                return _convertToAttachPoint(_pointView, annotationPosition.placement, annotationPosition.position);
            }

            return null;
        }

        private PointAttachInfo _convertToAttachPoint(TPointView attachment, Placement placement,
            AnnotationPosition position)
        {
            // An invisible point collapses to a zero-size rectangle at its centre, so every edge
            // midpoint below equals that centre.
            IRectangle rect = attachment._getRectangle();
            if (!attachment._isVisible())
            {
                rect = new _Rectangle(rect.center.x, rect.center.y, 0, 0);
            }

            // Directions derived from the point view take priority; each null component falls back
            // separately to the group's default through ??.
            var p = AnnotationLib._PointAutoDirectionBuilder(attachment);
            var d = AnnotationLib._getXYDirection(attachment._getCartesianSeriesView()._getCartesianGroupView(),null);

            Vector outerDir = null;
            Vector innerDir = null;
            // These are the midpoints of the top, bottom, left and right edges, the candidates for
            // a side anchor.
            var pPoints = new List<IPoint>
                          {
                              new _Point(rect.left + rect.width/2, rect.top),
                              new _Point(rect.left + rect.width/2, rect.bottom),
                              new _Point(rect.left, rect.top + rect.height/2),
                              new _Point(rect.right, rect.top + rect.height/2)
                          };
            IPoint drect = rect.center;

            // With Auto position the anchor stays at the rectangle centre whatever the placement.
            if (position == AnnotationPosition.Auto)
            {
                outerDir = p.xDir ?? d.xDir;
                innerDir = p.yDir ?? d.yDir;
            }
            else
            {
                // Each explicit placement sets innerDir toward that side and outerDir
                // perpendicular to it. Placement.Auto instead reuses the auto directions but still
                // moves the anchor to an edge.
                switch (placement)
                {
                    case Placement.Auto:
                        {
                            outerDir = p.xDir ?? d.xDir;
                            innerDir = p.yDir ?? d.yDir;
                        }
                        break;
                    case Placement.Top:
                        {

                            innerDir = Vector.vertical().reverse();
                            outerDir = Vector.horizon();
                        }
                        break;
                    case Placement.Left:
                        {
                            innerDir = new Vector(-1, 0);
                            outerDir = Vector.vertical();
                        }
                        break;
                    case Placement.Right:
                        {
                            innerDir = Vector.horizon();
                            outerDir = new Vector(0, 1);
                        }
                        break;
                    case Placement.Bottom:
                        {
                            innerDir = new Vector(0, 1);
                            outerDir = new Vector(1, 0);
                        }
                        break;
                }
                // The edge midpoint that Vector.farthestPoint returns for innerDir becomes the
                // anchor, which links the chosen side to its edge.
                drect = Vector.farthestPoint(pPoints, innerDir).point();
            }
            // The fourth and fifth arguments are always the group's default directions, not the
            // placement-specific ones.
            return new PointAttachInfo(drect, outerDir, innerDir, d.xDir, d.yDir);
        }
    }
    /// <summary>
    /// 旭日图空间的基础组件
    /// </summary>
    public class _SunburstPointAttachmentAgent : _PointAttachmentAgent
    {
        private readonly ISunburstPointView _point;
        public _SunburstPointAttachmentAgent(ISunburstPointView pointView)
        {
            _point = pointView;
        }

        protected ISunburstPointView _view()
        {
            return _point;
        }

        public override PointAttachInfo pointAttachmentInfo(IQueryInterface obj)
        {
            if (_queryInterface(obj, "IAnnotationPosition") is IAnnotationPosition annotationPosition)
            {
                // As with the pie agent, only the position matters; placement is ignored.
                return _getPointInfo(_view(), annotationPosition.position);
            }

            return null;
        }

        protected PointAttachInfo _getPointInfo(ISunburstPointView view, AnnotationPosition position)
        {
            var midAngle = view._getStartAngle() + view._getSweep()/2d;
            double rad;
            // The radius rule matches the pie agent: Auto is the ring middle, IsOutside is the
            // inner radius, and otherwise the outer radius.
            if (position == AnnotationPosition.Auto)
            {
                rad = view._getInnerRadius() +
                          ((view._getRadius() - view._getInnerRadius())/2);
            }
            else if (position == AnnotationPosition.IsOutside)
            {
                rad = view._getInnerRadius();
            }
            else
            {
                rad = view._getRadius();
            }
            // The anchor is computed directly in polar form around the view's centre. For example,
            // centre (200,200), midAngle 0 and rad 50 give (250,200).
            var point = new _Point(view._getCenter().x + Math.cos(midAngle) * rad,
                                   view._getCenter().y + Math.sin(midAngle) * rad);

            var xDir = new Vector(Math.cos(midAngle),
                                  Math.sin(midAngle));
            var yDir = new Vector(Math.cos(midAngle + Math.PI/2),
                                  Math.sin(midAngle + Math.PI/2));
            // The tangent is passed before the radial vector in both pairs, the reverse of the
            // donut Auto case.
            return new PointAttachInfo(point, yDir, xDir, yDir, xDir);
        }
    }
}
