/*
 * Lays out and draws a stack of trendline expression labels as one block attached to a point on
 * the trendline. On the first _layout call, _calculateRectangle measures each expression with the
 * resolved label style, stacks them vertically and centres them horizontally, then caches the
 * bounding rectangle. Each _layout call picks a trendline point by placement, picks an anchor on
 * the block by axis orientation, reversal and position, and moves the block so the anchor lands on
 * that point. _translate keeps the cached rectangle and every expression moving together.
 * _drawView renders nothing until a layout has produced the rectangle.
 */
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;
using System;
using System.Collections.Generic;
using Math = GrapeCity.DataVisualization.TypeScript.Math;

namespace GrapeCity.DataVisualization.Chart
{
    public class _ExpressionsLabelView : _BaseView<ITrendlineCartesianOverlayItemView>, IExpressionsLabelView
    {
        protected readonly List<Expression> _expressions;
        protected readonly ITrendlineTextOption _option;

        /// <summary>
        /// Stays null until the first _layout call. After that it is moved in place by _translate
        /// rather than recomputed.
        /// </summary>
        protected IRectangle _rectangle;

        public _ExpressionsLabelView(ITrendlineCartesianOverlayItemView ownerView = default, List<Expression> expressions = default, ITrendlineTextOption option = default) :
            base(ownerView)
        {
            _expressions = expressions;
            _option = option;
        }

        #region 方法

        public _CartesianFunctionalTrendlineOverlayItemView _cartesianFunctionalTrendlineOverlayItemView()
        {
            return _ownerView as _CartesianFunctionalTrendlineOverlayItemView;
        }

        /// <summary>
        /// Does nothing before layout. Otherwise it shifts the rectangle and each non-null
        /// expression by the same amount, so the drawn text stays inside the box used for hit
        /// testing and adjustment.
        /// </summary>
        public void _translate(double dx, double dy)
        {
            if (_rectangle == null)
            {
                return;
            }

            _rectangle.left += dx;
            _rectangle.top += dy;

            foreach (var expression in _expressions)
            {
                if (expression != null)
                {
                    expression.translate(dx, dy);
                }
            }
        }

        /// <summary>
        /// Requires a completed layout, because it reads _rectangle without a null check.
        /// </summary>
        public IShape _shape()
        {
            return new _RectangleShape(_rectangle.center.x, _rectangle.center.y, _rectangle.width, _rectangle.height, 0);
        }


        #endregion


        public List<Expression> expressions => _expressions;

        #region IExpressionsLabelView

        /// <summary>
        /// Because targetPoint is read from the block's current position, the final translate is
        /// relative. Repeated layouts therefore land the anchor on the same point wherever the
        /// block was left before.
        /// </summary>
        public virtual void _layout(IRender render, List<IPoint> line, List<double> xs, List<double> ys)
        {
            if (_rectangle == null)
            {
                _rectangle = _calculateRectangle(render, _expressions);
            }

            // Reads the anchor from a copy, so the later _translate, which mutates _rectangle,
            // cannot move targetPoint.
            var rectangle = _rectangle.clone();

            ICartesianGroupView cgv = _ownerView._getCartesianGroupView();
            IPoint targetPoint = rectangle.center;

            IAxisView xAxis = cgv._xAxisView();

            IPoint point;
            double value;

            if (_option.placement == global::GrapeCity.DataVisualization.Options.LinePlacement.Outside)
            {
                point = line.get(0);
                value = ys.get(0);
            }
            else if (_option.placement == global::GrapeCity.DataVisualization.Options.LinePlacement.OutsideReverse)
            {
                // Selects the middle point. With 5 points, index 2.5 floors to 2.
                var index = line.Count / 2d;

                point = line.get(Math.floor(index));
                value = ys.get(Math.floor(index));
            }
            else
            {
                point = line.get(line.Count - 1);
                value = ys.get(line.Count - 1);
            }

            var axisMode = cgv._getCartesianPlotView()._getCartesianPlotDefinition()._getAxisMode();
            // Radial and angular plots pick the anchor from the block's direction relative to the
            // radial axis centre. They skip the edge/offset logic and the plot-area adjustment.
            if (axisMode == AxisMode.Radial || axisMode == AxisMode.Angular)
            {
                var y = xAxis as IRadialAxisView;

                targetPoint = _getTargetPoint(_rectangle.clone(), new _Point(y._cx, y._cy), _option.position);

                //translate label
                _translate(point.x - targetPoint.x, point.y - targetPoint.y);
                return;
            }

            if (!cgv._getCartesianPlotView()._isSwapedAxes())
            {
                if (_option.placement != global::GrapeCity.DataVisualization.Options.LinePlacement.OutsideReverse)
                {
                    // Uses the bottom edge when "Outside" and "x axis not reversed" are both true
                    // or both false, and the top edge otherwise. OutsideReverse keeps the vertical
                    // centre.
                    targetPoint.y = (_option.placement == global::GrapeCity.DataVisualization.Options.LinePlacement.Outside) == !cgv._xAxisView()._scaleModel._getReversed() ? rectangle.bottom : rectangle.top;
                }

                var offset = 0d;
                if (_option.position != AnnotationPosition.Inside)
                {
                    // A non-Inside position shifts the anchor half a width left or right. The side
                    // comes from combining position with y-axis reversal.
                    if ((_option.position == AnnotationPosition.Outside) == !cgv._yAxisView()._scaleModel._getReversed())
                    {
                        offset = -rectangle.width / 2;
                    }
                    else
                    {
                        offset = rectangle.width / 2;
                    }
                }

                var origin = xAxis._getAcutalOrigin();
                // A value below the axis origin (0 when none is set) mirrors the shift, placing
                // the label on the other side.
                if ((origin.HasValue ? origin.Value : 0) > value)
                {
                    offset = -offset;
                }

                targetPoint.x += offset;
            }
            else
            {
                if (_option.placement != global::GrapeCity.DataVisualization.Options.LinePlacement.OutsideReverse)
                {
                    targetPoint.x = (_option.placement == global::GrapeCity.DataVisualization.Options.LinePlacement.Outside) == !cgv._xAxisView()._scaleModel._getReversed() ? rectangle.left : rectangle.right;
                }


                var offset = 0d;
                if (_option.position != AnnotationPosition.Inside)
                {
                    if ((_option.position == AnnotationPosition.Outside) == !cgv._yAxisView()._scaleModel._getReversed())
                    {
                        offset = rectangle.height / 2;
                    }
                    else
                    {
                        offset = -rectangle.height / 2;
                    }
                }

                var origin = xAxis._getAcutalOrigin();

                if ((origin.HasValue ? origin.Value : 0) > value)
                {
                    offset = -offset;
                }

                targetPoint.y += offset;
            }

            _translate(point.x - targetPoint.x, point.y - targetPoint.y);

            // After positioning, the default adjustment policy may move the label against the
            // plot-area rectangle.
            _DefaultLabelAdjustmentPolicy._defaultLabelAdjustmentPolicy().adjustLabel(this, _rectangle, cgv._getCartesianPlotView()._getLayoutView()._getPlotAreaView()._getRectangle());
        }

        protected override void _drawView(IRender render, IRenderContext context)
        {
            if (_rectangle == null)
            {
                return;
            }

            foreach (var expression in _expressions)
            {
                if (expression != null)
                {
                    expression.render(render);
                }
            }

        }


        #endregion

        /// <summary>
        /// Stacks the expressions top to bottom, skipping nulls. Each expression is moved down by
        /// the height already used plus its own height. With heights 10 and 12, the moves are 10
        /// and 22, and the block is 22 tall. The returned rectangle starts at 0,0 and is as wide as
        /// the widest expression.
        /// </summary>
        protected IRectangle _calculateRectangle(IRender render, List<Expression> expressions)
        {
            var maxWidth = 0d;
            var currentHeight = 0d;

            foreach (var expression in expressions)
            {
                if (expression == null)
                {
                    continue;
                }

                expression.preview(render, _getLabelStyle());

                var box = expression.box();

                maxWidth = GrapeCity.DataVisualization.TypeScript.Math.max(maxWidth, box.width);

                expression.translate(0, currentHeight + box.height);
                currentHeight += box.height;
            }

            _alignCenter(_expressions, maxWidth);

            return new _Rectangle(0, 0, maxWidth, currentHeight);
        }

        /// <summary>
        /// Resolves the text style through the built-in trendline expression style policy, using
        /// the plugins from the owning overlay's definition. It relies on the owner being a
        /// _CartesianFunctionalTrendlineOverlayItemView.
        /// </summary>
        private IStyle _getLabelStyle()
        {
            var textStyle = _option.textStyle;

            var o = _cartesianFunctionalTrendlineOverlayItemView()._cartesianTrendlineOverlayView()._getDefinition();
            var plugins = o._plotConfigOption.plugins;
            var pluginCollection = o._pluginCollection;


            return _BuildInTrendlineExpressionTextStylePolicyBuilderCollection._defaultBuildInTrendlineExpressionTextStylePolicyBuilders()._trendlineExpressionTextStylePolicy(plugins, pluginCollection)._getTextStyle(textStyle, _cartesianFunctionalTrendlineOverlayItemView());

        }


        /// <summary>
        /// Centres each expression within the width centerX. With centerX 100 and a width of 60,
        /// the expression moves right by 20.
        /// </summary>
        private void _alignCenter(List<Expression> expressions, double centerX)
        {
            foreach (var expression in expressions)
            {
                if (expression == null)
                {
                    continue;
                }

                var box = expression.box();

                expression.translate((centerX - box.width) / 2, 0);
            }
        }

        /// <summary>
        /// Inside returns the centre. The eight probe points in pts surround the centre one unit
        /// away, in the same order as the edge and corner anchors in points. So the probe nearest
        /// the target selects the anchor on that side of the block.
        /// </summary>
        private IPoint _getTargetPoint(IRectangle rectangle, IPoint targetPTarget, AnnotationPosition position)
        {
            var center = rectangle.center;
            if (position == AnnotationPosition.Inside)
            {
                return center;
            }

            List<IPoint> points;

            var pts = new List<IPoint>
            {
                new _Point(center.x-1, center.y-1) ,
                new _Point(center.x-1, center.y) ,
                new _Point(center.x-1, center.y+1) ,
                new _Point(center.x, center.y+1) ,
                new _Point(center.x+1, center.y+1) ,
                new _Point(center.x+1, center.y) ,
                new _Point(center.x+1, center.y-1) ,
                new _Point(center.x, center.y-1) ,
            };

            points = new List<IPoint>
            {
                new _Point(rectangle.left, rectangle.top),
                new _Point(rectangle.left, center.y),
                new _Point(rectangle.left, rectangle.bottom),
                new _Point(center.x, rectangle.bottom),
                new _Point(rectangle.right, rectangle.bottom),
                new _Point(rectangle.right, center.y),
                new _Point(rectangle.right, rectangle.top),
                new _Point(center.x, rectangle.top)
            };

            if (position == AnnotationPosition.Outside)
            {
                var index = _getNearIndex(pts, targetPTarget) + 39;
                return points.get(index % 57);
            }

            return points.get(_getNearIndex(pts, targetPTarget));

        }

        /// <summary>
        /// Returns the index of the nearest point by squared distance, considering only points that
        /// beat the starting distance. If none does, index 0 is returned.
        /// </summary>
        private double _getNearIndex(List<IPoint> points, IPoint targetPoint)
        {
            var npsIndex = 0.0;
            var dis = 38.0;

            for (var i = 0; i < points.Count; i++)
            {
                var p = points.get(i);
                var ds = (targetPoint.x - p.x) * (targetPoint.x - p.x) + (targetPoint.y - p.y) * (targetPoint.y - p.y);

                if (ds < dis)
                {
                    dis = ds;
                    npsIndex = i;
                }
            }

            return npsIndex;
        }
    }
}
