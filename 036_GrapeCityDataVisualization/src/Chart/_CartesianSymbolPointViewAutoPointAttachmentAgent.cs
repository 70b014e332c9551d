/*
 * Gives the automatic point attachment for a symbol point in a Cartesian plot. The filter passes
 * only annotations whose placement is Auto or that have no position. _getPointAttachInfo rejects x
 * and y axis modes and takes the group's x/y directions. It reverses y for non-positive points and
 * reverses x when needed to keep one handedness. It then anchors at the bounding center, or moves
 * one coordinate to an edge for visible points with a non-auto position. Attached overlays are
 * appended to the point view's overlay list.
 */
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// 点的自动定位代理
    /// </summary>
    public class _CartesianSymbolPointViewAutoPointAttachmentAgent : _PointAttachmentAgent
    {
        private readonly ISymbolCartesianPointView _symbolPointView;

        protected ISymbolCartesianPointView _pointView()
        {
            return _symbolPointView;
        }

        private bool _isAutoPosition(IAnnotationPosition position)
        {
            if (position == null)
                return true;

            return position.placement == Placement.Auto;
        }

        public override bool _filter(IQueryInterface obj)
        {
            // Same test as the rectangle agent's filter but not negated.
            var anotation = _queryInterface(obj, "GrapeCity.DataVisualization.Chart.IFrameworkAnnotation") as IAnnotationPosition;
            return _isAutoPosition(anotation);
        }

        public override PointAttachInfo pointAttachmentInfo(IQueryInterface obj)
        {
            var anotation = _queryInterface(obj, "GrapeCity.DataVisualization.Chart.IFrameworkAnnotation") as IAnnotationPosition;
            // Repeats the filter test, so a non-auto annotation yields null here too.
            if (!_isAutoPosition(anotation))
                return null;

            return _getPointAttachInfo(_pointView(), anotation.position);
        }

        public _CartesianSymbolPointViewAutoPointAttachmentAgent(ISymbolCartesianPointView pointView)
        {
            _symbolPointView = pointView;
        }

        public override void _onAttached(IOverlayItemView overlayItemView)
        {
            _pointView()._overlayItemViews().push(overlayItemView);
        }

        protected PointAttachInfo _getPointAttachInfo(ICartesianPointView pointView, AnnotationPosition position)
        {
            //默认获取方向
            AxisMode axisMode;
            _XYDirection direction;
            // Starts from horizontal x and vertical y with no point; the directions are replaced
            // below and the point comes from the bounding rectangle.
            PointAttachInfo info = new PointAttachInfo(null, Vector.horizon(), Vector.vertical(), Vector.horizon(), Vector.vertical());

            axisMode = pointView._getCartesianSeriesView()._getCartesianGroupView()._getCartesianPlotView()._getCartesianPlotDefinition()._getAxisMode();
            // Axis modes x and y give no attachment; only other modes continue.
            if (axisMode == AxisMode.y || axisMode == AxisMode.x)
                return null;

            direction = AnnotationLib._getXYDirection(pointView._getCartesianSeriesView()._getCartesianGroupView());
            // Offsets keep the group's directions unchanged, while xDir and yDir may be reversed
            // below.
            info.xOffsetDir = direction.xDir;
            info.xDir = direction.xDir;
            info.yOffsetDir = direction.yDir;
            info.yDir = direction.yDir;

            //修正方向
            if (!pointView._isPositive())
            {
                // A point that is not positive gets the reversed y direction, so the attachment
                // side follows the point's direction.
                info.yDir = direction.yDir.reverse();
            }

            if (info.yDir.cross(info.xDir) < 0)
            {
                // When yDir cross xDir is negative, reversing xDir flips the sign, so the pair
                // always ends with a non-negative cross product.
                info.xDir = info.xDir.reverse();
            }


            var bounding = pointView._getBoundingRectangle();
            if (bounding == null)
                return null;

            // The anchor starts at the bounding rectangle's center; at most one of its coordinates
            // is moved below.
            info.point = bounding.center.clone();

            //非自动位置并且非隐藏贴标时,将位置扩张到边界的某个顶点
            if (!pointView._isVisible() || position == AnnotationPosition.auto)
            {
                return info;
            }

            // When yDir has no y part, only x moves. Near takes left if yDir.x > 0 and right
            // otherwise (including yDir.x == 0), and far takes the other edge. Any position other
            // than near is treated as far.
            if (info.yDir.y == 0)
            {
                if (info.yDir.x > 0)
                {
                    if (position == AnnotationPosition.near)
                    {
                        info.point.x = bounding.left;
                    }
                    else
                    {
                        info.point.x = bounding.right;
                    }
                }
                else
                {
                    if (position == AnnotationPosition.near)
                    {
                        info.point.x = bounding.right;
                    }
                    else
                    {
                        info.point.x = bounding.left;
                    }
                }
            }
            else if (info.yDir.y > 0)
            {
                if (position == AnnotationPosition.near)
                {
                    info.point.y = bounding.top;
                }
                else
                {
                    info.point.y = bounding.bottom;
                }
            }
            else
            {
                if (position == AnnotationPosition.near)
                {
                    info.point.y = bounding.bottom;
                }
                else
                {
                    info.point.y = bounding.top;
                }
            }

            return info;
        }
    }
}
