/*
 * Computes where annotations attach on a cartesian or polar plot: the two ends of a line, or a
 * single anchor point with its direction vectors. Each agent keeps the group view or point view it
 * was built with and reads the current axis mode on every call. Axis modes AxisModePolarVerticalX
 * and AxisModeAuto take a polar path: the vertical axis supplies an angle and the horizontal axis
 * a radius around the group center. Any other mode maps values straight through the horizontal and
 * vertical axis scales. When the queried object lacks the interface an agent needs, or a value
 * cannot be scaled, the result is null or has no point.
 */
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;
using Math = GrapeCity.DataVisualization.TypeScript.Math;
using GrapeCity.DataVisualization.Chart;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// 直角坐标系的附加注释代理。
    /// </summary>
    public class _CartesianCoordinateLineAttachmentAgent : _LineAttachmentAgent
    {
        /// <summary>
        /// Group view set by the constructor; it supplies the plot center (_cx, _cy), both axis
        /// views and the plot definition used to pick polar or rectangular mapping.
        /// </summary>
        private readonly ICartesianGroupView _groupView;
        /// <summary>
        /// Returns null when the object exposes no LineCoordinateValues or when either end cannot
        /// be mapped. An end flagged as center ignores its x and y and is pinned to the group
        /// center.
        /// </summary>
        public override ILineAttachInfo lineAttachmentInfo(IQueryInterface obj)
        {
            var coordinate = _queryInterface(obj, "LineCoordinateValues") as ILineCoordinateValues;
            if (coordinate == null)
            {
                return null;
            }
            var startPos = coordinate._start()._center() ?
                new _Point(_groupView._cx(), _groupView._cy()) :
                _toBounds(coordinate._start().x, coordinate._start().y);
            var endPos = coordinate._end()._center() ?
                new _Point(_groupView._cx(), _groupView._cy()) :
                _toBounds(coordinate._end().x, coordinate._end().y);
            // _toBounds returns null whenever an axis scale yields null, so a line is produced
            // only when both ends resolve.
            if (startPos != null && endPos != null)
            {
                return new LineAttachInfo
                {
                    start = startPos,
                    end = endPos,
                };
            }
            else
            {
                return null;
            }
        }

        private ICartesianGroupView _cartesianGroupView()
        {
            return this._groupView;
        }
        public _CartesianCoordinateLineAttachmentAgent(
            ICartesianGroupView groupView)
        {
            this._groupView = groupView;
        }

        /// <summary>
        /// Maps a pair of data values to a pixel point. The polar branch turns one value into an
        /// angle on the vertical axis and the other into a radius on the horizontal axis, then
        /// projects from the center. The rectangular branch scales x on the horizontal axis and y
        /// on the vertical axis. Returns null if a needed scale value is null.
        /// </summary>
        private IPoint _toBounds(double? leftOrTop, double? rightOrBottom)
        {
            IPoint bounds = null;
            // Read on every call, so a change to the plot definition's axis mode takes effect
            // without rebuilding the agent.
            AxisMode am = _cartesianGroupView()._getCartesianPlotView()._getCartesianPlotDefinition()._getAxisMode();
            if (am == AxisMode.AxisModePolarVerticalX || am == AxisMode.AxisModeAuto)
            {
                double? angle = null;
                double? radius = null;
                // The vertical axis view is used as the angle axis and the horizontal axis view as
                // the radial axis.
                var axisView = _cartesianGroupView()._verticalAxisView();
                var radialAxisView = _cartesianGroupView()._horizontalAxisView();

                //如果为空，则设置以最小值作为初始值
                if (leftOrTop == null)
                {
                    // A missing value defaults to the minimum of the axis it will be scaled on,
                    // and that axis depends on whether the axes are swapped.
                    leftOrTop = _cartesianGroupView()._getCartesianPlotView()._isSwapedAxes() ?
                        axisView._scaleModel._minimum :
                        radialAxisView._scaleModel._minimum;
                }
                if (rightOrBottom == null)
                {
                    rightOrBottom = _cartesianGroupView()._getCartesianPlotView()._isSwapedAxes() ?
                        radialAxisView._scaleModel._minimum :
                        axisView._scaleModel._minimum;
                }

                // With swapped axes the first value gives the angle and the second gives the
                // radius, with PI/16 added to the radius. Otherwise the second value gives the
                // angle and the first gives the radius with no offset.
                if (_cartesianGroupView()._getCartesianPlotView()._isSwapedAxes())
                {
                    var left = _cartesianValue(axisView, leftOrTop);
                    if (left != null)
                    {
                        // The PI/16 added here is subtracted again when theta is formed, so theta
                        // equals the scaled angle value itself.
                        angle = left + Math.PI / 16;
                    }
                    var right = _cartesianValue(radialAxisView, rightOrBottom);
                    if (right != null)
                    {
                        radius = Math.PI / 16 + right;
                    }
                }
                else
                {
                    var left = _cartesianValue(axisView, rightOrBottom);
                    if (left != null)
                    {
                        angle = left + Math.PI / 16;
                    }
                    radius = _cartesianValue(radialAxisView, leftOrTop);
                }

                if (angle != null && radius != null)
                {
                    // Example: a scaled angle of 0.5 becomes 0.5 + PI/16 and theta returns to 0.5.
                    // With radius 100 and center (200, 150), the point is about (200 + 87.76, 150
                    // + 47.94) = (287.76, 197.94).
                    var theta = (double)angle - Math.PI / 16;
                    bounds = new _Point(
                        _cartesianGroupView()._cx() + (double)radius * Math.cos(theta),
                        _cartesianGroupView()._cy() + (double)radius * Math.sin(theta));
                }
            }
            else
            {
                // Exchanging the values before applying defaults means leftOrTop is always scaled
                // on the horizontal axis and rightOrBottom on the vertical axis.
                if (_cartesianGroupView()._getCartesianPlotView()._isSwapedAxes())
                {
                    var swap = leftOrTop;
                    leftOrTop = rightOrBottom;
                    rightOrBottom = swap;
                }

                // The variable "left" holds the vertical axis view and "top" holds the horizontal
                // one. x comes from "top" and y from "left".
                var left = _cartesianGroupView()._verticalAxisView();
                var top = _cartesianGroupView()._horizontalAxisView();

                //设置初始值为最小值
                if (leftOrTop == null)
                {
                    // A missing coordinate falls back to that axis's minimum, pinning the end to
                    // the start of the axis.
                    leftOrTop = top._scaleModel._minimum;
                }
                if (rightOrBottom == null)
                {
                    rightOrBottom = left._scaleModel._minimum;
                }

                var x = _cartesianValue(top, leftOrTop);
                var y = _cartesianValue(left, rightOrBottom);

                if (x != null && y != null)
                {
                    bounds = new _Point((double)x, (double)y);
                }
            }
            return bounds;
        }
        /// <summary>
        /// A radial axis with horizontal orientation gets its radius offset added before scaling,
        /// and a null value is treated as 0 there. Every other axis passes the value, null
        /// included, straight to its scale model.
        /// </summary>
        private double? _cartesianValue(IAxisView axis, double? value)
        {
            if (axis is IRadialAxisView)
            {
                var radialAxis = axis as IRadialAxisView;
                if (radialAxis._getDefinition()._orientation == Orientation.Horizontal)
                {
                    return radialAxis._scaleModel._value((value == null ? 0 : (double)value) + radialAxis._getRadiusOffset());
                }
            }
            return axis._scaleModel._value(value);
        }
    }
    /// <summary>
    /// 线附加信息
    /// </summary>
    public class LineAttachInfo : ILineAttachInfo
    {
        /// <summary>
        /// Backing fields for start and end; both stay null until set.
        /// </summary>
        private IPoint _start;
        private IPoint _end;
        public IPoint start
        {
            get
            {
                return this._start;
            }
            set
            {
                this._start = value;
            }
        }
        public IPoint end
        {
            get
            {
                return this._end;
            }
            set
            {
                this._end = value;
            }
        }
    }
    /// <summary>
    /// 线附加的代理类
    /// </summary>
    public abstract class _LineAttachmentAgent : AttachmentAgent
    {
        /// <summary>
        /// Implementations return null when the object does not carry the coordinates they need,
        /// because _filter below accepts everything.
        /// </summary>
        public abstract ILineAttachInfo lineAttachmentInfo(IQueryInterface obj);

        /// <summary>
        /// Identifies this agent as the line kind.
        /// </summary>
        public override string _type()
        {
            return "Line";
        }
        /// <summary>
        /// Accepts every object; rejection happens later, when lineAttachmentInfo returns null.
        /// </summary>
        public override bool _filter(IQueryInterface obj)
        {
            return true;
        }
        /// <summary>
        /// No bookkeeping is needed when a line overlay attaches.
        /// </summary>
        public override void _onAttached(IOverlayItemView overlayItemView)
        {
        }
    }

    /// <summary>
    /// 直角坐标系的注释
    /// </summary>
    public class _CartesianPlotCoordinatePointAttachmentAgent : _PointAttachmentAgent
    {
        /// <summary>
        /// Group view set by the constructor; it supplies the center, axis views and axis mode.
        /// </summary>
        private readonly ICartesianGroupView _cartesianGroupView;
        protected ICartesianGroupView _groupView()
        {
            return this._cartesianGroupView;
        }

        /// <summary>
        /// Requires both CoordinateValue and AnnotationPosition and returns null if either is
        /// absent. A center-flagged coordinate anchors at the group center; any other coordinate
        /// goes through _pointInfo with the placement and position.
        /// </summary>
        public override PointAttachInfo pointAttachmentInfo(IQueryInterface obj)
        {
            var coordinate = _queryInterface(obj, "CoordinateValue") as ICoordinateValue;
            var position = _queryInterface(obj, "AnnotationPosition") as IAnnotationPosition;
            if (coordinate == null || position == null)
            {
                return null;
            }
            if (coordinate._center())
            {
                // Passing a null angle gives the default x and y directions for the group.
                var direction = AnnotationLib._getXYDirection(
                    _groupView(), null);

                Vector xDir;
                Vector yDir;
                AxisMode am = _groupView()._getCartesianPlotView()
                 ._getCartesianPlotDefinition()._getAxisMode();
                // In polar modes the direction axes follow the vertical radial axis at startAngle
                // + sweep/16, with xDir turned PI/16 further than yDir. The offset directions are
                // reset to horizontal and (0, 1).
                if (am == AxisMode.AxisModePolarVerticalX || am == AxisMode.AxisModeAuto)
                {
                    var axisView = _groupView()._verticalAxisView() as IRadialAxisView;
                    var angle = axisView._startAngle() + axisView._sweep / 16;

                    xDir = new Vector(
                                    Math.cos(angle + Math.PI / 16),
                                    Math.sin(angle + Math.PI / 16));
                    yDir = new Vector(
                                      Math.cos(angle),
                                      Math.sin(angle));

                    direction.xDir = Vector.horizon();
                    direction.yDir = new Vector(0, 1);
                }
                else
                {
                    // In rectangular modes the direction and offset vectors are the same pair
                    // returned by AnnotationLib.
                    xDir = direction.xDir;
                    yDir = direction.yDir;
                }

                // Argument order is point, xDir, yDir, then xOffsetDir and yOffsetDir.
                return new PointAttachInfo(
                    new _Point(_groupView()._cx(), _groupView()._cy()),
                    xDir,
                    yDir,
                    direction.xDir,
                    direction.yDir);
            }
            else
            {
                return _pointInfo(coordinate.x, coordinate.y, position.placement, position.position);
            }
        }
        public _CartesianPlotCoordinatePointAttachmentAgent(
            ICartesianGroupView groupView)
        {
            this._cartesianGroupView = groupView;
        }

        /// <summary>
        /// Starts from horizontal and vertical defaults with a null point. If scaling fails, the
        /// point stays null while the directions are still filled in.
        /// </summary>
        private PointAttachInfo _pointInfo(double x, double y, Placement placement, AnnotationPosition position)
        {
            PointAttachInfo point = new PointAttachInfo(
                null,
                Vector.horizon(),
                Vector.vertical(),
                Vector.horizon(),
                Vector.vertical());
            AxisMode am = _groupView()._getCartesianPlotView()._getCartesianPlotDefinition()._getAxisMode();
            if (am == AxisMode.AxisModePolarVerticalX || am == AxisMode.AxisModeAuto)
            {
                double? startAngle = null;
                double? sweep = null;
                var verticalAxis = _groupView()._verticalAxisView();
                var horizonAxis = _groupView()._horizontalAxisView();

                // With swapped axes x gives the angle and y the radius plus PI/16; otherwise y
                // gives the angle and x the radius. Despite its name, "sweep" holds the radius.
                if (this._groupView()._getCartesianPlotView()._isSwapedAxes())
                {
                    startAngle = this._axisValue(verticalAxis, x);
                    //这里要考虑到偏移
                    var radius = this._axisValue(horizonAxis, y);
                    if (radius != null)
                    {
                        sweep = Math.PI / 16 + radius;
                    }
                }
                else
                {
                    startAngle = this._axisValue(verticalAxis, y);
                    sweep = this._axisValue(horizonAxis, x);
                }

                //计算xDir和yDir
                var direction = AnnotationLib._getXYDirection(
                    _groupView(), startAngle);
                point.xOffsetDir = direction.xDir;
                point.yOffsetDir = direction.yDir;
                // yDir points outward along startAngle and xDir is turned PI/16 further. The point
                // lies at distance "sweep" from the center along startAngle.
                if (startAngle != null && sweep != null)
                {
                    point.yDir = new Vector(Math.cos((double)startAngle), Math.sin((double)startAngle));
                    point.xDir = new Vector(Math.cos((double)startAngle + Math.PI / 16), Math.sin((double)startAngle + Math.PI / 16));
                    point.point = new _Point(_groupView()._cx() + (double)sweep * Math.cos(startAngle.Value),
                        _groupView()._cy() + (double)sweep * Math.sin(startAngle.Value));
                }
            }
            else
            {
                // After the exchange, x is always scaled on the horizontal axis and y on the
                // vertical axis.
                if (this._groupView()._getCartesianPlotView()._isSwapedAxes())
                {
                    var swap = x;
                    x = y;
                    y = swap;
                }

                var direction0 = AnnotationLib._getXYDirection(
                    _groupView(), null);
                var verticalAxisView = _groupView()._verticalAxisView();
                var horizontalAxisView = _groupView()._horizontalAxisView();

                var value0 = _axisValue(horizontalAxisView, x);
                var value1 = _axisValue(verticalAxisView, y);
                point.xOffsetDir = direction0.xDir;
                point.yOffsetDir = direction0.yDir;
                point.xDir = direction0.xDir;
                point.yDir = direction0.yDir;
                // Explicit placements apply only when the position is not Center. Auto and Center
                // both flip yDir for a negative y; the test uses the data value after any swap,
                // not the scaled one.
                if (position != AnnotationPosition.Center)
                {
                    switch (placement)
                    {
                        case Placement.Auto:
                            point.yDir = y < 0 ? direction0.yDir.reverse() : point.yDir;
                            break;
                        case Placement.Top:
                            point.yDir = Vector.vertical();
                            point.xDir = Vector.horizon();
                            break;
                        case Placement.Left:
                            point.yDir = Vector.horizon().reverse();
                            point.xDir = Vector.vertical();
                            break;
                        case Placement.Right:
                            point.yDir = Vector.horizon();
                            point.xDir = new Vector(0, 1);
                            break;
                        case Placement.Bottom:
                            point.yDir = new Vector(0, 1);
                            point.xDir = Vector.horizon().reverse();
                            break;
                        default:
                            break;
                    }
                }
                else
                {
                    point.yDir = y < 0 ? direction0.yDir.reverse() : point.yDir;
                }
                // When yDir crossed with xDir is negative, xDir is reversed, so every placement
                // leaves the pair with a non-negative cross product.
                if (point.yDir.cross(point.xDir) < 0)
                {
                    point.xDir = point.xDir.reverse();
                }

                // The point is assigned only when both axes produce a scaled value.
                if (value0 != null && value1 != null)
                {
                    point.point = new _Point((double)value0, (double)value1);
                }
            }
            return point;
        }
        /// <summary>
        /// Same mapping as _cartesianValue but for a non-null value: a horizontal radial axis adds
        /// its radius offset before scaling.
        /// </summary>
        private double? _axisValue(IAxisView axis, double value)
        {
            if (axis is IRadialAxisView)
            {
                var radialAxis = axis as IRadialAxisView;
                if (radialAxis._getDefinition()._orientation == Orientation.Horizontal)
                {
                    return radialAxis._scaleModel._value(value + radialAxis._getRadiusOffset());
                }
            }
            return axis._scaleModel._value(value);
        }
    }
    /// <summary>
    /// 半径轴上的series作为锚点
    /// </summary>
    public class _CartesianRadialSymbolPointViewPointAttachmentAgent : _PointAttachmentAgent
    {
        /// <summary>
        /// Symbol point view set by the constructor; its bounding rectangle gives the anchor, and
        /// its overlay list receives attached overlays.
        /// </summary>
        private readonly ISymbolCartesianPointView _symbolPointView;
        protected ISymbolCartesianPointView _pointView()
        {
            return this._symbolPointView;
        }

        public override bool _filter(IQueryInterface obj)
        {
            // Accepts objects only in the polar axis modes, so this agent never answers for
            // rectangular plots.
            AxisMode am = _pointView()._getCartesianSeriesView()._getCartesianGroupView()._getCartesianPlotView()._getCartesianPlotDefinition()._getAxisMode();
            return am == AxisMode.AxisModePolarVerticalX || am == AxisMode.AxisModeAuto;
        }
        public override PointAttachInfo pointAttachmentInfo(IQueryInterface obj)
        {
            // Only AnnotationPosition is needed, because the location comes from the point view
            // and not from the queried object.
            var position = _queryInterface(obj, "AnnotationPosition") as IAnnotationPosition;
            if (position != null)
            {
                return _getPointInfo(_pointView(), position.position);
            }
            return null;
        }
        public _CartesianRadialSymbolPointViewPointAttachmentAgent(
            ISymbolCartesianPointView pointView)
        {
            this._symbolPointView = pointView;
        }
        public override void _onAttached(IOverlayItemView overlayItemView)
        {
            // Appends the overlay to the point view's overlay item list, so the point view tracks
            // the overlays anchored to it.
            ArrayExtension.push(_pointView()._overlayItemViews(), new IOverlayItemView[] { overlayItemView });
        }

        /// <summary>
        /// Returns null if the point view has no bounding rectangle. Outside the polar modes it
        /// returns the defaults with a null point.
        /// </summary>
        protected PointAttachInfo _getPointInfo(ICartesianPointView pointView, AnnotationPosition position)
        {
            PointAttachInfo point = new PointAttachInfo(
                null,
                Vector.horizon(),
                Vector.vertical(),
                Vector.horizon(),
                Vector.vertical());

            var plotBounds = pointView._getBoundingRectangle();
            if (plotBounds == null)
            {
                return null;
            }

            var plotCenter = pointView._getCartesianSeriesView()._getCartesianGroupView()._getCartesianPlotView();
            var axisMode = plotCenter._getCartesianPlotDefinition()._getAxisMode();
            if (axisMode != AxisMode.AxisModePolarVerticalX && axisMode != AxisMode.AxisModeAuto)
            {
                return point;
            }

            var center = plotCenter._getCenter();
            var overlayCenter = plotBounds.center;
            Vector direction;
            Vector perp;

            // When the symbol sits exactly on the plot center, there is no outward vector, so the
            // direction comes from the vertical radial axis at startAngle + sweep/16.
            if (overlayCenter.equalsWith(center))
            {
                var vertical = pointView._getCartesianSeriesView()._getCartesianGroupView()._verticalAxisView() as IRadialAxisView;
                var angle = vertical._startAngle() + vertical._sweep / 16;

                direction = new Vector(Math.cos(angle), Math.sin(angle));
                perp = new Vector(Math.cos(angle + Math.PI / 16), Math.sin(angle + Math.PI / 16));
            }
            else
            {
                // Otherwise the direction runs from the plot center to the symbol's center, and
                // perp is derived from it by Vector.getPerp.
                direction = new Vector(overlayCenter.x - center.x, overlayCenter.y - center.y);
                perp = Vector.getPerp(direction, false);
            }

            // Outside and Inside move the point along the direction by plus or minus height/16 via
            // Vector.endPoint; a rectangle 32 high gives a step of 2. Positions not listed leave
            // the point null.
            switch (position)
            {
                case AnnotationPosition.Center:
                    point.point = overlayCenter.clone();
                    break;
                case AnnotationPosition.Outside:
                    point.point = Vector.endPoint(overlayCenter, direction, plotBounds.height / 16);
                    break;
                case AnnotationPosition.Inside:
                    point.point = Vector.endPoint(overlayCenter, direction, -plotBounds.height / 16);
                    break;
            }

            //获取垂直方向，以及x方向
            point.xDir = perp;

            // The offset directions are derived from the angle between the outward direction and
            // the horizontal, so offsets turn with the symbol's position around the center.
            var directionAngle = Vector.angle(direction, Vector.horizon());
            var direction0 = AnnotationLib._getXYDirection(
                pointView._getCartesianSeriesView()._getCartesianGroupView(),
                directionAngle);
            point.xOffsetDir = direction0.xDir;
            point.yOffsetDir = direction0.yDir;
            point.yDir = direction;
            return point;
        }
    }
}
