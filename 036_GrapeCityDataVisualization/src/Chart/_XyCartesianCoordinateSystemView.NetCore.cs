/*
 * Lays out and renders a cartesian coordinate system with horizontal and vertical axes. The layout
 * policy may run a second time if the view-size policy changes the stored view sizes. Only axes
 * that have a scale are put into the two axes views and laid out. Axis line positions are then
 * passed to the gridlines of the opposite orientation. The base layout gets the policy's plot
 * rectangle. Scrolling moves the plot list on both axes, and each axes view only along its own
 * direction.
 */
using System;
using System.Collections.Generic;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public partial class _XyCartesianCoordinateSystemView : _CartesianCoordinateSystemView, IXyCartesianCoordinateSystemView
    {
        /// <summary>
        /// Logical plot rectangle from the latest layout pass. It is null until _layoutContent has
        /// run, and plotRect exposes it.
        /// </summary>
        private IRectangle _plotLogicRect;

        public _XyCartesianCoordinateSystemView(ILayoutView ownerView, ICoordinateSystemDefinition coordinateSystemDefinition) : base(ownerView, coordinateSystemDefinition)
        {
        }

        /// <summary>
        /// Asks the view-size policy for new sizes from the current sizes and the plot rectangle's
        /// width and height. It stores the new sizes and returns true only if either one changed.
        /// The current horizontal size goes to horizontalViewSize, and the current vertical size
        /// goes to verticalViewSize.
        /// </summary>
        private bool _getNeedUpdateLayout()
        {
            double verticalViewSizeOld = _horizontalViewSize;
            double horizontalViewSizeOld = _verticalViewSize;

            var viewSizePolicy = _viewSizePolicy;
            if (_viewSizePolicy is null)
            {
                // With no policy set, a built-in default is built each time from the layout view
                // and the definition's plugins.
                viewSizePolicy = _BuildInViewSizeBuilderCollection._defaultBuildInViewSizeBuilders()._viewSizePolicy(_getLayoutView(), null, _definition._pluginCollection);
            }

            var horizontalViewSize = viewSizePolicy.horizontalViewSize(verticalViewSizeOld, _getLayoutView(), _plotLogicRect.width);
            var verticalViewSize = viewSizePolicy.verticalViewSize(horizontalViewSizeOld, _getLayoutView(), _plotLogicRect.height);

            var result = verticalViewSize != _verticalViewSize || horizontalViewSize != _horizontalViewSize;
            if (result)
            {
                _horizontalViewSize = horizontalViewSize;
                _verticalViewSize = verticalViewSize;
            }

            return result;
        }

        protected override ICoordinateSystemViewLayoutPolicy _createDefaultLayoutPolicy()
        {
            return new _DefaultXyCartesianCoordinateSystemViewLayoutPolicy();
        }

        protected override void _layoutContent(IRender render, IRectangle rectangle, IRenderContext context)
        {
            IRectangle outerRect = rectangle.clone();

            var layoutPolicy = _getLayoutPolicy();

            ICoordinateSystemLayoutResult layoutResult = layoutPolicy._layoutCoordinateSystem(render, rectangle, context, this);
            _plotLogicRect = layoutResult._plotLogicRect;
            // A second layout pass runs only when the view sizes changed, so the policy lays out
            // against the updated sizes.
            if (_getNeedUpdateLayout())
            {
                layoutResult = layoutPolicy._layoutCoordinateSystem(render, rectangle, context, this);
                _plotLogicRect = layoutResult._plotLogicRect;
            }

            // A null plot rectangle leaves outerRect as the full input rectangle.
            if (layoutResult._plotRect != null)
            {
                outerRect = layoutResult._plotRect;
            }

            // The axes views are cleared before they are refilled, so axes from an earlier pass
            // are not added twice.
            _AxesView horizontalAxesView = _horizontalAxesView();
            horizontalAxesView._clear();
            _AxesView verticalAxesView = _verticalAxesView();
            verticalAxesView._clear();

            _getHorizontalAxisViews().
                filter(a =>
                {
                    return a._scaleModel._hasScale();
                }).
                forEach(a => horizontalAxesView._add(a));

            _getVerticalAxisViews().
                filter(a => a._scaleModel._hasScale()).
                forEach(a => verticalAxesView._add(a));

            if (!_canScroll())
            {
                verticalAxesView._layout(render, rectangle.clone(), context);
                horizontalAxesView._layout(render, rectangle.clone(), context);
            }
            else
            {
                // The largest top margin of any scaled line axis widens the vertical axes' area
                // upward. For example, plot top 50, height 200 and margin 10 give top 40 and
                // height 210.
                double topMargin = 0;

                _getVerticalAxisViews().
                    filter(a => a._scaleModel._hasScale()).
                    forEach(a =>
                    {
                        if (a is ILineAxisView)
                        {
                            ILineAxisView lineAxisView = a as ILineAxisView;
                            topMargin = TypeScript.Math.max(topMargin, lineAxisView._getTopMargin());
                        }
                    });

                var rect = rectangle.clone();
                rect.height = outerRect.height + topMargin;
                rect.top = outerRect.top - topMargin;
                verticalAxesView._layout(render, rect, context);

                var rect2 = rectangle.clone();
                // Horizontal axes are bounded to the plot's left edge and width, so they line up
                // with the scrolling plot.
                rect2.width = outerRect.width;
                rect2.left = outerRect.left;
                horizontalAxesView._layout(render, rect2, context);
            }

            // Runs after the axes are laid out, so the axis line positions it reads are current.
            _repairAxisLineAndScaleLines(render);

            base._layoutContent(render, outerRect, context);
        }

        /// <summary>
        /// Horizontal axis line positions are handed to every vertical axis's major and minor
        /// gridlines, and vertical axis line positions to every horizontal axis's gridlines. Axes
        /// with no line position add nothing.
        /// </summary>
        private void _repairAxisLineAndScaleLines(IRender render)
        {
            List<double> mayBeOverlapVerticals = new List<double>();
            List<double> mayBeOverlapHorizontals = new List<double>();

            //Vertical
            var horizontalAxes = _getHorizontalAxisViews().asArray<ILineAxisView>();
            var verticalAxes = _getVerticalAxisViews().asArray<ILineAxisView>();

            foreach (var horizontalAxis in horizontalAxes)
            {
                var lineAxis = horizontalAxis as ILineAxisView;
                var linePosition = lineAxis._getAxisLinePosition(render);
                if (linePosition != null)
                {
                    mayBeOverlapVerticals.push(linePosition.Value);
                }
            }

            foreach (var verticalAxis in verticalAxes)
            {
                var lineAxis = verticalAxis as ILineAxisView;
                var linePosition = lineAxis._getAxisLinePosition(render);
                if (linePosition != null)
                {
                    mayBeOverlapHorizontals.push(linePosition.Value);
                }
            }

            horizontalAxes.forEach(axisView =>
            {
                var gridLines = axisView._majorGridLineViews();
                gridLines.forEach(gridLine => gridLine._unvisualizeGridline(mayBeOverlapHorizontals));

                gridLines = axisView._minorGridLineViews();
                gridLines.forEach(gridLine => gridLine._unvisualizeGridline(mayBeOverlapHorizontals));
            });

            verticalAxes.forEach(axisView =>
            {
                var gridLines = axisView._majorGridLineViews();
                gridLines.forEach(gridLine => gridLine._unvisualizeGridline(mayBeOverlapVerticals));

                gridLines = axisView._minorGridLineViews();
                gridLines.forEach(gridLine => gridLine._unvisualizeGridline(mayBeOverlapVerticals));
            });
        }

        public override void _renderCartesianSystem(IRender render, IRenderContext context)
        {
            // The background and border are drawn only in the non-label pass.
            if (!context._renderLabel)
            {
                render.beginTransform();

                if (plotRect != null)
                {
                    // A zero stroke width keeps the fill rectangle free of a border. Nothing is
                    // drawn when the inner fill is transparent.
                    render.strokeWidth = 0;

                    _applyInnerFillStyle(render);

                    if (!_ColorUtility._isTransparent(render.fill))
                    {
                        render.drawRect(plotRect.left, plotRect.top, plotRect.width, plotRect.height, null, null);
                    }

                    // The fill is cleared before the border pass, so the second rectangle is only
                    // outlined. It is drawn only when the border style sets a positive stroke
                    // width.
                    _StyleUtility._applyFill(render, _CssColor._none());

                    _applyInnerBorderStyle(render);

                    var currentStrokeWitdh = render.strokeWidth;

                    if (currentStrokeWitdh != null && currentStrokeWitdh > 0)
                    {
                        render.drawRect(plotRect.left, plotRect.top, plotRect.width, plotRect.height, null, null);
                    }
                }

                render.restoreTransform();
            }
        }

        public IRectangle plotRect => _plotLogicRect;

        /// <summary>
        /// Extends the plot list's rectangle right to the vertical axes' right edge and down to the
        /// horizontal axes' bottom edge. For example, a plot right of 100 with axes right at 130
        /// widens the rectangle by 30.
        /// </summary>
        protected override IRectangle _scrollRect()
        {
            var rect = _plotListView._getRectangle();

            var xAxes = _horizontalAxesView();

            var yAxes = _verticalAxesView();

            rect = new _Rectangle(
                rect.left,
                rect.top,
                rect.width + (yAxes._getRectangle().right - rect.right),
                rect.height + (xAxes._getRectangle().bottom - rect.bottom));

            return rect;
        }

        public virtual string _getLayoutType()
        {
            return _XyCartesianCoordinateSystemConstants._layoutType;
        }

        public void _traverseHorizontalAxisView<TContext>(ITraverseViewCallBack<ILineAxisView, TContext> callback, TContext context)
             where TContext : ITraverseContext
        {
            foreach (var item in _getHorizontalAxisViews())
            {
                // Cancellation is checked before each callback, so setting _cancel stops the rest.
                // A null context never cancels. Items that are not ILineAxisView reach the
                // callback as null.
                if (context != null && context._cancel)
                {
                    return;
                }

                callback(item as ILineAxisView, context);
            }
        }

        public void _traverseVerticalAxisView<TContext>(ITraverseViewCallBack<ILineAxisView, TContext> callback, TContext context)
             where TContext : ITraverseContext
        {
            foreach (var item in _getVerticalAxisViews())
            {
                if (context != null && context._cancel)
                {
                    return;
                }

                callback(item as ILineAxisView, context);
            }
        }

        public override void _scrollTo(double x, double y)
        {
            // The plot scrolls on both axes. Vertical axes follow only y and horizontal axes only
            // x, so labels stay aligned with the plot without drifting sideways.
            _plotListView._scrollTo(x, y);

            _verticalAxesView()._scrollTo(0, y);
            _horizontalAxesView()._scrollTo(x, 0);
        }
    }
}
