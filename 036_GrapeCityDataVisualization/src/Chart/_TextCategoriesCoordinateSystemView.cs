/*
 * Lays out and draws a text-category coordinate system, with horizontal axis views attached to it
 * on demand from axis options. Those axis views live in one list, and a lazily built axes view
 * groups them for layout, hit testing, rendering and scrolling. In a data pass, _resetData resets
 * each axis model, and _layoutData builds axis scales before each plot calls _initAxis. Layout
 * sets axis ranges, lets the base class lay out the plots, then places top and bottom axes against
 * the union of the plot rectangles. Rendering shifts axes and plots together by an offset that
 * aligns their combined visible box inside the view rectangle.
 */
namespace GrapeCity.DataVisualization.Chart
{
    using System.Collections.Generic;
    using GrapeCity.DataVisualization.Options;
    using GrapeCity.DataVisualization.TypeScript;

    public class _TextCategoriesCoordinateSystemView : _BaseCoordinateSystemView<ILayoutView, ICoordinateSystemDefinition, ITextCategoriesPlotListView>, ITextCategoriesCoordinateSystemView
    {
        /// <summary>
        /// Holds the horizontal axis views; entries are added only by _attachAxisView when it
        /// builds a new view from a horizontal definition that has an option.
        /// </summary>
        private readonly List<IAxisView> _horizontalAxisViewList;    
        /// <summary>
        /// Created on first use by _horizontalAxesView and reused afterwards; each layout pass
        /// clears it and refills it from the axis list.
        /// </summary>
        private _AxesView _horizontalAxesViewInstance;
        public _TextCategoriesCoordinateSystemView(ILayoutView ownerView,ICoordinateSystemDefinition coordinateSystemDefinition)
           :base(ownerView,coordinateSystemDefinition)
        {
            _horizontalAxisViewList = new List<IAxisView>();
        }
        public List<IAxisView> _horizontalAxisViews()
        {
            return _horizontalAxisViewList;
        }

        /// <summary>
        /// Returns the first attached horizontal axis, so callers depend on at least one having
        /// been attached.
        /// </summary>
        public IAxisView _horizontalAxisView()
        {
            return _horizontalAxisViews().get(0);
        }

        protected _AxesView _horizontalAxesView()
        {
            if (this._horizontalAxesViewInstance == null)
            {
                this._horizontalAxesViewInstance = _createAxesView(Orientation.horizontal);
            }
            return this._horizontalAxesViewInstance;
        }
        public void _renderCartesianSystem(IRender render, IRenderContext context)
        {
            
        }

        public override void _resetData()
        {
            base._resetData();

            // Runs after the base reset, so the horizontal axis data models are reset along with
            // the base state.
            this._horizontalAxisViews().forEach(a=>a._resetAxisDataModel());
            
        }

        public override void _layoutData()
        {
            base._layoutData();
            
            // Axis scales are created before the plot loop because each plot's _initAxis follows
            // and works with these axes.
            this._horizontalAxisViews().forEach(a => a._createAxisScale());
            var plotViews = this._getPlotViews();
            for (var i = 0; i < plotViews.Length; i++)
            {
                var plot = plotViews[i] as ITextCartesianPlotView;
                plot._initAxis();
            }
        }

        /// <summary>
        /// Looks up the definition whose option is the same reference as axisOption and throws if
        /// none exists. A horizontal option that already has a view returns that view, so repeated
        /// calls share it. Otherwise a definition with an option gets a newly built view, which is
        /// stored only if horizontal. A definition with a null option (found when axisOption is
        /// null) reuses the first horizontal view. A non-horizontal null-option definition yields
        /// null.
        /// </summary>
        public IAxisView _attachAxisView(IAxisOption axisOption, IPlotDefinition plotDefinition)
        {
            var axisDefinition = this._findAxisDefinition(this._getDefinition()._axisDefinitions, plotDefinition, axisOption);
            if (!(axisDefinition != null))
            {
                throw new RuntimeError(ErrorCode.Unknown);
            }
            var horizontalAxisViews = new List<IAxisView>();
            if (axisDefinition._orientation == Orientation.horizontal)
            {
                horizontalAxisViews = this._horizontalAxisViews().filter(a=> a._getDefinition()._option == axisOption);
            }
            if (horizontalAxisViews.Count > 0)
            {
                return horizontalAxisViews.get(0);
            }
            IAxisView axisView = null;
            if (axisDefinition._option != null)
            {
                axisView = this._createAxisView(this, axisDefinition);
                if (axisView != null)
                {
                    if (axisDefinition._orientation == Orientation.horizontal)
                    {
                        this._horizontalAxisViewList.push(axisView);
                    }
                }
            }
            else
            {
                if (axisDefinition._orientation == Orientation.horizontal)
                {
                    axisView = this._horizontalAxisView();
                }
            }
            return axisView;
        }

        /// <summary>
        /// Compares option references, so two equal-looking options that are distinct objects do
        /// not match.
        /// </summary>
        protected IAxisDefinition _findAxisDefinition(List<IAxisDefinition> axisDefinitions, IPlotDefinition plotDefinition, IAxisOption axisOption)
        {
            return axisDefinitions.find(a=> a._option == axisOption);
        }

        protected IAxisView _createAxisView(ICoordinateSystemView coordinateSystemView,IAxisDefinition axisDefinition)
        {

            // The builder is obtained from the definition by interface name; without one, no axis
            // view is built and null is returned.
            var axisViewBuilder = axisDefinition.queryInterface("GrapeCity.DataVisualization.Chart.IAxisViewBuilder") as IAxisViewBuilder;
            if (axisViewBuilder != null)
            {
                return axisViewBuilder.buildAxisView(coordinateSystemView,axisDefinition);
            }
            return null;
        }
        
        protected override ITextCategoriesPlotListView _createPlotListView()
        {
            return new _TextCategoriesPlotListView(this);
        }

        /// <summary>
        /// Builds the union of every text cartesian point rectangle, every overlay that can report
        /// a bounding box, and every visible horizontal axis label. The result is null when none of
        /// these contributes a rectangle.
        /// </summary>
        public IRectangle _getBox()
        {
            IRectangle rectangle = null;
            foreach (var plot in this._getPlotViews())
            {
                foreach (var pointView in plot._getPointViews())
                {
                    if (pointView is _TextCartesianPointView)
                    {
                        var trect = ((_TextCartesianPointView)pointView)._getRectangle();
                        if (trect != null)
                        {
                            rectangle = rectangle == null ? trect :
                                _RectangleUtility._unionOfRectangles(rectangle, trect);
                        }
                        var overlayItemViews = ((_TextCartesianPointView)pointView)._overlayItemViews();
                        foreach (var overlay in overlayItemViews)
                        {
                            var overlayItemViewBoxBounded = overlay.queryInterface("GrapeCity.DataVisualization.Chart.IBoxBounded") as IBoxBounded;
                            if (overlayItemViewBoxBounded != null)
                            {
                                trect = overlayItemViewBoxBounded._getBoundingRectangle();
                                if (trect != null)
                                {
                                   rectangle= rectangle == null ? trect :
                                        _RectangleUtility._unionOfRectangles(rectangle, trect);
                                }
                            }
                        }
                    }
                }
            }
            var axes = this._horizontalAxisViews();
            foreach (var axis in axes)
            {
                var labels = axis._labelViews();
                foreach (var label in labels)
                {
                    if (label._isVisible())
                    {
                        var rotatedRect = label._getRotatedRectangle();
                        // A rotated label's extent is the axis-aligned box around its four
                        // corners. For example, corners (0,0), (10,5), (7,11) and (-3,6) give left
                        // -3, top 0, right 10 and bottom 11, so the rectangle is (-3, 0, 13, 11).
                        var left = Math.min(rotatedRect.leftTop.x, rotatedRect.rightTop.x, rotatedRect.rightBottom.x, rotatedRect.leftBottom.x);
                        var top = Math.min(rotatedRect.leftTop.y, rotatedRect.rightTop.y, rotatedRect.rightBottom.y, rotatedRect.leftBottom.y);
                        var right = Math.max(rotatedRect.leftTop.x, rotatedRect.rightTop.x, rotatedRect.rightBottom.x, rotatedRect.leftBottom.x);
                        var bottom = Math.max(rotatedRect.leftTop.y, rotatedRect.rightTop.y, rotatedRect.rightBottom.y, rotatedRect.leftBottom.y);

                        //rectangle to contain rotated
                        var rectContainingRotated = new _Rectangle(left, top, right - left, bottom - top);

                        rectangle = rectangle == null ? rectContainingRotated
                                : _RectangleUtility._unionOfRectangles(rectangle, rectContainingRotated);
                    }
                }
            }
            return rectangle;
        }

        /// <summary>
        /// Computes a translation that moves the visible box to the side or centre named by the
        /// definition. For example, with a view from 0 to 100 and a box from 20 to 60, Left gives
        /// -20, Right gives 40 and Center gives 50 - 40 = 10. An unset alignment leaves that offset
        /// at 0, and null is returned when there is no box or no shift.
        /// </summary>
        private IMatrix _getAlignmentMatrix()
        {
           var rectVisual = _getBox();
           if (rectVisual != null)
            {
                var offsetX = 0.0;
                var offsetY = 0.0;
                if(this._definition._hAlign != null)
                {
                    switch(this._definition._hAlign)
                    {
                        case HAlign.Left:
                            offsetX = this._rectangle().left - rectVisual.left;
                            break;
                        case HAlign.Right:
                            offsetX = this._rectangle().right - rectVisual.right;
                            break;
                        case HAlign.Center:
                            offsetX = this._rectangle().center.x - rectVisual.center.x;
                            break;

                    }
                }
                if (this._definition._vAlign != null)
                {
                    switch(this._definition._vAlign)
                    {
                        case VAlign.Top:
                            offsetY = this._rectangle().top- rectVisual.top;
                            break;
                        case VAlign.Bottom:
                            offsetY = this._rectangle().bottom - rectVisual.bottom;
                            break;
                        case VAlign.Middle:
                            offsetY = this._rectangle().center.y - rectVisual.center.y;
                            break;
                    }
                }
                if (offsetX != 0.0 || offsetY != 0.0)
                {
                    IMatrix matrix = new Matrix(null);
                    matrix.translate(offsetX, offsetY);
                    return matrix;
                }
            }
            return null;
        }

        protected override void _layoutContent(IRender render, IRectangle rectangle, IRenderContext context)
        {
            this._updateRectangle(rectangle);

            // Axis ranges are set here, before the base call lays out the plots.
            var horizontalAxesView = this._horizontalAxesView();

            // When the axes can scroll, the range spans width / viewSize. For example, a width of
            // 400 with a viewSize of 0.5 maps the axis onto [left, left + 800].
            var viewSize = horizontalAxesView._canScroll() ? this._horizontalViewSize : 1.0;

            this._horizontalAxisViews().forEach(axisView =>
               {
                   axisView._scaleModel._setRange(new List<double>() { rectangle.left, rectangle.left + rectangle.width / viewSize });
               });

            base._layoutContent(render, rectangle, context);
            IRectangle axisBoundsRect = null;
            var plotViews = this._getPlotViews();
            for (var i = 0; i < plotViews.Length; i++)
            { 
                // The union grows with each plot, and the axes are laid out again on every pass.
                // For several plots, only the last pass uses the union of all of them.
                var rect = plotViews[i]._rectangle().clone();
                axisBoundsRect = axisBoundsRect == null ? rect : _RectangleUtility._unionOfRectangles(axisBoundsRect, rect);
                foreach (var axis in _horizontalAxisViews())
                {
                    if (axis.position == AxisPosition.top)
                    {
                        // A top axis is measured with the plot width and the full height, then
                        // placed directly above the union with its measured height.
                        var size = axis._measure(render, new _Size(rect.width, rectangle.height))._size;
                        var rectAxis = axisBoundsRect.clone();
                        rectAxis.height = size.height;
                        rectAxis.top = axisBoundsRect.top - rectAxis.height;
                        // The union is exposed through the context only while this axis lays out,
                        // then cleared so later layouts do not see it.
                        context._lineCartesianCoordinateSystemContent = axisBoundsRect.clone();
                        axis._layout(render, rectAxis, context);
                        context._lineCartesianCoordinateSystemContent = null;
                    }
                    else if (axis.position == AxisPosition.bottom)
                    {
                        // A bottom axis starts at the union's bottom edge and keeps the union's
                        // height from the clone.
                        var rectAxis = axisBoundsRect.clone();
                        rectAxis.top = axisBoundsRect.bottom;
                        context._lineCartesianCoordinateSystemContent = axisBoundsRect.clone();
                        axis._layout(render, rectAxis, context);
                        context._lineCartesianCoordinateSystemContent = null;
                    }
                }
            }
            horizontalAxesView._clear();

            // Only axes whose position is not the zero enum value are grouped, and the group is
            // then laid out over the whole rectangle.
            this._horizontalAxisViews().filter(a=>a.position != 0)
                .forEach(a => horizontalAxesView._add(a));
           
            horizontalAxesView._layout(render, rectangle, context);
        }

        public override HitTestResult _hitTest(IPoint point, int currentZLevel, IPrediction<HitTestResult> prediction)
        {
            // Views on another z-level never report a hit.
            if (this._zLevel != currentZLevel)
            {
                return null;
            }
            // Plots are tested before axes, so a plot hit takes priority over an axis hit at the
            // same point.
            var result = base._hitTest(point, currentZLevel, prediction);
            if (result != null)
            {
                return result;
            }
            result = this._horizontalAxesView()._hitTest(point, currentZLevel, prediction);
            if (result != null)
            {
                return result;
            }
            return null;
           
        }

        protected override void _renderChildren(IRender render, IRenderContext context)
        {
            // Point backgrounds are drawn in their own transform block before the aligned group,
            // and only when labels are being rendered.
            if (context._renderLabel)
            {
                render.beginTransform();
                var plotViews = this._getPlotViews();
                for (var i = 0; i < plotViews.Length; i++)
                {
                    var p=plotViews[i];
                    p._traversePointView(new ITraverseViewCallBack<IPointView, ITraverseContext>((subView, tempContext) =>
                    {
                        if (subView is _TextCartesianPointView)
                        {
                            ((_TextCartesianPointView)subView)._renderBackground(render,context);
                        }
                    }),null);
                }
                render.restoreTransform();
            }
            // The same translation, or none when it is null, applies to axes and plots alike. Axes
            // are drawn first, so plots paint over them.
            var trans = this._getAlignmentMatrix();

            render.drawGroup(null, null, trans,new CallbackGroupContentDraw(r => {
                this._horizontalAxesView()._render(r,context);
                this._plotListView._render(r,context);
            }));
            
        }

        protected _AxesView _createAxesView(Orientation axisOrientation)
        {
            return new _AxesView(this, axisOrientation);
        }

        public bool _canScroll()
        {
            // The system scrolls if either the plot list or the axes can scroll.
            if ((this._plotListView._canScroll()))
            {
                return true;
            }
            else if (this._horizontalAxesView()._canScroll())
            {
                return true;
            }
            return false;
        }
        public void _scrollTo(double x, double y)
        {
            // Passing the same offsets to the plots and the axes keeps them in step.
            this._plotListView._scrollTo(x, y);
            this._horizontalAxesView()._scrollTo(x, y);
        }
    }
}
