/*
 * Lays out, draws and scrolls a parallel coordinate system whose value axis views are kept in a
 * list ordered by category index. Plots request an axis through _attachAxisView, which finds or
 * builds an axis definition, then either reuses a matching axis view or inserts a new one into
 * _valueAxisViews and renumbers the views after it. _layoutData builds each axis scale and then
 * wraps the list in a _ParallelAxesView. _layoutContent lays the system out in a rectangle divided
 * by the view sizes when scrolling is possible, and _drawView paints the inner plot area either
 * directly or inside a scrolling group. Offsets passed to _scrollTo move that group, the plot list
 * and the axes view together.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.TypeScript;
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// Subclasses supply the layout policy and the concrete axis view type through the two abstract
    /// methods.
    /// </summary>
    public abstract class _BaseParallelCoordinateSystemView<TAxisView> : _ScrollableCoordinateSystemView<ILayoutView, IParallelCoordinateSystemDefinition, IPlotListView>, IParallelCoordinateSystemView, IScrollableContainerOwner where TAxisView : IParallelAxisView
    {
        /// <summary>
        /// Kept in category-index order: _attachAxisView renumbers every view after an inserted one
        /// so its category index matches its list position, and _resetData empties the list.
        /// </summary>
        protected readonly List<TAxisView> _valueAxisViews;

        private IScrollableContainer _horizontalScrollbarContainer;
        /// <summary>
        /// Rebuilt from _valueAxisViews by _initScroll, so it stays null until the first
        /// _layoutData; _renderChildren uses it without a null check, so layout must run before
        /// rendering.
        /// </summary>
        private IScrollableView _axesView;

        /// <summary>
        /// Plot logic rectangle from the last layout policy result; _drawView draws nothing while
        /// it is null.
        /// </summary>
        private IRectangle _transformRectangle;
        /// <summary>
        /// Scrolling group created by _drawView and moved by _updateScrollContainer; null whenever
        /// scrolling is off.
        /// </summary>
        private IReferenceGroupRenderEngineElement _scrollingContainerElement;

        /// <summary>
        /// Set to 0 on every layout and changed by _scrollTo.
        /// </summary>
        private double _scrollX;
        private double _scrollY;

        /// <summary>
        /// Let a subclass hide a scrollbar even when its direction scrolls; _createScrollbar then
        /// returns null.
        /// </summary>
        protected bool _horizontalScrollbarVisible;
        protected bool _verticalScrollbarVisible;

        public _BaseParallelCoordinateSystemView(ILayoutView ownerView, IParallelCoordinateSystemDefinition coordinateSystemDefinition) : base(ownerView, coordinateSystemDefinition)
        {
            this._valueAxisViews = new List<TAxisView>();
            this._horizontalScrollbarContainer = null;
            this._axesView = null;
            this._transformRectangle = null;
            this._scrollingContainerElement = null;

            this._scrollX = 0;
            this._scrollY = 0;

            this._horizontalScrollbarVisible = true;
            this._verticalScrollbarVisible = true;
        }

        protected abstract ICoordinateSystemViewLayoutPolicy _getLayoutPolicy();

        /// <summary>
        /// Called at the end of _layoutData, after the axis scales exist, so each layout gets an
        /// axes view over the current axis list.
        /// </summary>
        protected virtual void _initScroll()
        {
            this._axesView = this._createAxesView(this._valueAxisViews);
        }

        /// <summary>
        /// Scrolling is on when either view size differs from 1; layout, drawing and scrollbar code
        /// divide the rectangle by these sizes.
        /// </summary>
        protected bool _canScroll()
        {
            return this._horizontalViewSize != 1 || this._verticalViewSize != 1;
        }

        /// <summary>
        /// Each axis view is cast to the interface type the _ParallelAxesView constructor takes.
        /// </summary>
        protected _ParallelAxesView _createAxesView(List<TAxisView> axisViews)
        {
            var axisViews2 = axisViews.map(a => (IParallelAxisView)a);
            return new _ParallelAxesView(this, axisViews2);
        }

        /// <summary>
        /// Returns null when the option is null or no definition holds this option object. Without
        /// swapAxes a category axis is horizontal and a value axis vertical; swapAxes flips both,
        /// so a value axis with swapAxes true looks for Horizontal.
        /// </summary>
        protected IAxisDefinition _findAxisDefintion(List<IAxisDefinition> axisDefinitions, IPlotDefinition plotDefinition, Options.IAxisOption axisOption)
        {
            if (axisOption == null) { return null; }

            bool swapAxes = plotDefinition._plotConfigOption.swapAxes;
            string category = plotDefinition._plotOption.name;
            var orientation = !swapAxes ? (axisOption.type == AxisType.Category ? Orientation.Horizontal : Orientation.Vertical) : (axisOption.type == AxisType.Category ? Orientation.Vertical : Orientation.Horizontal);

            axisDefinitions = axisDefinitions.filter(axisDefinition => axisDefinition._option == axisOption);
            if (axisDefinitions.Count == 0) { return null; }

            // With several definitions for the option, the first one with the matching orientation
            // wins; Find yields null when none matches.
            if (axisDefinitions.Count != 1)
            {
                return axisDefinitions.Find(axisDefinition => axisDefinition._orientation == orientation);
            }

            // A single definition is accepted outright when its plots list names this plot,
            // otherwise only when its orientation matches.
            var firstAxisDefinition = axisDefinitions[0];
            if (firstAxisDefinition._option.plots.indexOf(category) < 0)
            {
                if (firstAxisDefinition._orientation == orientation)
                {
                    return firstAxisDefinition;
                }

                return null;
            }

            return firstAxisDefinition;
        }

        /// <summary>
        /// Returns default (null) for the shared parallel axis option or an option with no plots,
        /// so those cases always get a new view; otherwise the first view sharing both option
        /// object and orientation is reused.
        /// </summary>
        protected TAxisView _getAttachedAxisView(IAxisDefinition axisDefinition, IParallelCategoryValueModel categoryValue)
        {
            var definition = this._definition;

            var option = axisDefinition._option;
            if (option == definition._getParallelAxisOption() || option.plots.Count == 0)
            {
                return default(TAxisView);
            }

            foreach (var valueAxisView in this._valueAxisViews)
            {
                var valueAxisDefinition = valueAxisView._getDefinition();
                if (option != valueAxisDefinition._option) { continue; }

                if (axisDefinition._orientation != valueAxisDefinition._orientation) { continue; }

                return valueAxisView;
            }

            return default(TAxisView);
        }

        protected IAxisDefinition _createAxisDefinition(IParallelCoordinateSystemDefinition coordinateSystemDefinition, IPlotDefinition plotDefinition, Options.IAxisOption axisOption)
        {
            // Built by the default builder collection, passing the option's plugins along.
            return _BuildInAxisDefinitionBuilderCollection._defaultBuildInAxisDefinitionBuilders()._axisDefinition(coordinateSystemDefinition, plotDefinition, axisOption, axisOption.plugins);
        }

        protected abstract TAxisView _createAxisView(ICoordinateSystemView coordinateSystemView, IAxisDefinition axisDefinition);

        protected override IPlotListView _createPlotListView()
        {
            return new _PlotListView<IParallelCoordinateSystemView>(this);
        }

        public override void _resetData()
        {
            // Only the axis list is cleared; the axes view keeps its list until the next
            // _layoutData.
            this._valueAxisViews.setLength(0);
        }

        public override void _layoutData()
        {
            base._layoutData();

            // Scales are created before _initScroll so the new axes view wraps axes that already
            // have scales.
            this._valueAxisViews.forEach(a => a._createAxisScale());
            this._initScroll();
        }

        protected override void _layoutContent(IRender render, IRectangle rectangle, IRenderContext context)
        {
            // Offsets restart at 0 on each layout. When scrolling, the policy gets the rectangle
            // divided by the view sizes: an 800-wide rectangle with horizontal view size 2 is laid
            // out as 400 wide.
            this._updateRectangle(rectangle);
            this._scrollY = 0;
            this._scrollX = 0;
            if (this._canScroll())
            {
                var rectangle2 = rectangle.clone();
                if (this._horizontalViewSize != 1)
                {
                    rectangle2.width /= this._horizontalViewSize;
                }
                if (this._verticalViewSize != 1)
                {
                    rectangle2.height /= this._verticalViewSize;
                }
                var result = this._getLayoutPolicy()._layoutCoordinateSystem(render, rectangle2, context, this);
                this._transformRectangle = result._plotLogicRect;
            }
            else
            {
                var result = this._getLayoutPolicy()._layoutCoordinateSystem(render, rectangle, context, this);
                this._transformRectangle = result._plotLogicRect;
            }
            if (this._axesView != null)
            {
                // The axes view is laid out in the full rectangle, not the divided one.
                this._axesView._layout(render, rectangle, context);
            }

            base._layoutContent(render, rectangle, context);

            // The scroll container is rebuilt on each layout: the old one is disposed first, and a
            // new one is made only when scrolling is possible.
            if (this._horizontalScrollbarContainer != null)
            {
                this._horizontalScrollbarContainer.dispose();
                this._horizontalScrollbarContainer = null;
            }

            if (this._canScroll())
            {
                this._horizontalScrollbarContainer = new _ScrollableContainer(this);
            }
        }

        protected override void _drawView(IRender render, IRenderContext context)
        {
            // Nothing is painted in the label pass.
            if (context._renderLabel) { return; }

            if (this._transformRectangle == null) { return; }

            // Captured in a local so the group callback draws the rectangle from this draw call.
            var transformRectangle = this._transformRectangle;

            if (!this._canScroll())
            {
                this._scrollingContainerElement = null;
                this._drawInnerPlotAreaRectangle(render, transformRectangle, context);
                return;
            }

            var rectangle = this._rectangle();

            // The group is framed by the full rectangle with a viewport of the rectangle divided
            // by the view sizes, starts at the current offsets, and draws the plot area through
            // the render passed to the callback.
            this._scrollingContainerElement = render.createGroup(
                "parallel-coordinate-axis-container",
                null,
                this._transform,
                rectangle,
                rectangle.width / this._horizontalViewSize,
                rectangle.height / this._verticalViewSize,
                this._scrollX,
                this._scrollY,
                (origin) =>
                {
                    this._drawInnerPlotAreaRectangle(origin, transformRectangle, context);
                }
            );
        }

        private void _drawInnerPlotAreaRectangle(IRender render, IRectangle rectangle, IRenderContext context)
        {
            // Two passes share one transform: fill with stroke width 0 so the first rectangle has
            // no outline, then fill set to none so the second rectangle only strokes.
            render.beginTransform();

            render.strokeWidth = 0;
            this._applyInnerFillStyle(render);

            // A transparent fill skips the fill rectangle.
            if (!_ColorUtility._isTransparent(render.fill))
            {
                render.drawRect(rectangle.left, rectangle.top, rectangle.width, rectangle.height, null, null);
            }
            _StyleUtility._applyFill(render, _CssColor._none());

            this._applyInnerBorderStyle(render);
            // The border rectangle is drawn only when the style yields a positive stroke width.
            double? lineWidth = render.strokeWidth;

            if (lineWidth.HasValue)
            {
                lineWidth = render.strokeWidth;
                if (lineWidth > 0)
                {
                    render.drawRect(rectangle.left, rectangle.top, rectangle.width, rectangle.height, null, null);
                }
            }

            render.restoreTransform();
        }

        protected void _applyInnerFillStyle(IRender render)
        {
            _OptionUtility._copyFillStyleFromStyleOption(render, this._definition._plotAreaOption.innerPlotAreaStyle);
        }

        /// <summary>
        /// When the style sets no stroke, the default style color is used.
        /// </summary>
        protected void _applyInnerBorderStyle(IRender render)
        {
            _OptionUtility._copyLineStyleFromStyleOption(render, this._definition._plotAreaOption.innerPlotAreaStyle);
            if (render.stroke == null)
            {
                _StyleUtility._applyStroke(render, _CssColor._defaultStyleColor());
            }
        }

        /// <summary>
        /// Does nothing when scrolling is off; flush pushes the new offsets to the group element.
        /// </summary>
        private void _updateScrollContainer()
        {
            if (this._scrollingContainerElement == null) { return; }

            this._scrollingContainerElement.offsetX = this._scrollX;
            this._scrollingContainerElement.offsetY = this._scrollY;

            this._scrollingContainerElement.flush();
        }

        protected override void _renderChildren(IRender render, IRenderContext context)
        {
            // Axes are rendered before the base children.
            this._axesView._render(render, context);
            base._renderChildren(render, context);
        }

        public override void dispose()
        {
            // The scrollbar container is disposed after the base, and the field is nulled so a
            // second dispose skips it.
            base.dispose();

            if (this._horizontalScrollbarContainer != null)
            {
                this._horizontalScrollbarContainer.dispose();
                this._horizontalScrollbarContainer = null;
            }
        }

        /// <summary>
        /// Responds only at this view's z level; base children are tested before the axes, so a
        /// plot hit takes precedence over an axis hit.
        /// </summary>
        public override HitTestResult _hitTest(IPoint point, int currentZLevel, IPrediction<HitTestResult> prediction)
        {
            if (this._zLevel != currentZLevel)
            {
                return null;
            }
            var result = base._hitTest(point, currentZLevel, prediction);
            if (result != null)
            {
                return result;
            }
            result = this._axesView != null ? this._axesView._hitTest(point, currentZLevel, prediction) : null;
            if (result != null)
            {
                return result;
            }
            return null;
        }

        public void _traverseAxisView<TContext>(ITraverseViewCallBack<IParallelAxisView, TContext> callback, TContext context) where TContext : ITraverseContext
        {
            _TraverseViewUtility._traverseViewArray<IParallelAxisView, TAxisView, TContext>(callback, this._valueAxisViews, context);
        }

        public IParallelAxisView _attachAxisView(Options.IAxisOption axisOption, IPlotDefinition plotDefinition, IParallelCategoryValueModel categoryValue)
        {
            // Only value axes, or no option, are accepted; any other axis type throws.
            if (axisOption != null && axisOption.type != AxisType.Value)
            {
                throw new RuntimeError(ErrorCode.Unsupported_AxisType);
            }

            var parallelAxisOption = this._definition._getParallelAxisOption();
            var axisDefinition = this._findAxisDefintion(this._definition._axisDefinitions, plotDefinition, axisOption);
            // Without a definition, the given option (merged with the shared parallel option) is
            // used, else the shared option, else an empty value axis.
            if (axisDefinition == null)
            {
                Options.IAxisOption axisOption2;
                if (axisOption != null)
                {
                    if (parallelAxisOption != null)
                    {
                        _ParallelAxisOptionExtension._mergeFromParallelAxisOption(axisOption, parallelAxisOption);
                    }
                    axisOption2 = axisOption;
                }
                else if (parallelAxisOption != null)
                {
                    axisOption2 = parallelAxisOption;
                }
                else
                {
                    axisOption2 = _AxisUtility._buildEmptyAxis(AxisType.Value);
                }
                axisDefinition = this._createAxisDefinition(this._definition, plotDefinition, axisOption2);
            }
            else
            {
                // An existing definition also gets the shared parallel option merged into it on
                // each call.
                if (parallelAxisOption != null)
                {
                    _ParallelAxisOptionExtension._mergeFromParallelAxisOption(axisDefinition._option, parallelAxisOption);
                }
            }
            var existValueAxisView = this._getAttachedAxisView(axisDefinition, categoryValue);
            // On reuse, the category value takes over the existing view's index.
            if (existValueAxisView != null)
            {
                categoryValue._updateIndex(existValueAxisView._getCategoryValue()._getIndex());
                return existValueAxisView;
            }

            var axisView = this._createAxisView(this, axisDefinition);
            if (axisView != null)
            {
                var container = this._valueAxisViews;
                // A new view goes at the end unless a view with the same category index exists;
                // the scan runs from the end, so it goes just after the last such view.
                int index = container.Count;
                for (int i = container.Count - 1; i >= 0; i--)
                {
                    int category = categoryValue._getIndex();
                    var attachedAxisView = container[i];
                    if (category == attachedAxisView._getCategoryValue()._getIndex())
                    {
                        index = i + 1;
                        break;
                    }
                }
                // Example: views with indexes 0, 1, 2 and a new category index 1: the match is at
                // position 1, the new view goes in at 2 and gets index 2, and the old view now at
                // position 3 is renumbered to 3.
                axisView._setCategoryValue(categoryValue);
                categoryValue._updateIndex(index);
                container.splice(index, 0, axisView);
                for (int i = index + 1; i < container.Count; i++)
                {
                    var _axisView = container[i];
                    _axisView._getCategoryValue()._updateIndex(i);
                }
            }
            return axisView;
        }

        /// <summary>
        /// Returns null when the asked direction does not scroll, its scrollbar is hidden, or there
        /// is no DOM manager.
        /// </summary>
        public IScrollbar _createScrollbar(Orientation orientation)
        {
            if (orientation == Orientation.Horizontal)
            {
                if (this._horizontalViewSize == 1 || !this._horizontalScrollbarVisible)
                {
                    return null;
                }
            }
            else if (orientation == Orientation.Vertical)
            {
                if (this._verticalViewSize == 1 || !this._verticalScrollbarVisible)
                {
                    return null;
                }
            }
            var domManager = _DvViewUtility._domManager(this._getLayoutView()._getPlotAreaView()._getDvView());
            if (domManager == null)
            {
                return null;
            }

            var rectangle = this._rectangle();
            // Visible viewport size: a 600 by 300 rectangle with horizontal view size 3 gives a
            // viewport 200 wide.
            var viewSize = new _Size(rectangle.width / this._horizontalViewSize, rectangle.height / this._verticalViewSize);

            const double scrollbarSize = 49;
            double left = rectangle.left;
            double top = rectangle.top;
            // A horizontal bar's rectangle is extended in height by scrollbarSize and a vertical
            // bar's in width.
            double width = orientation == Orientation.Horizontal ? rectangle.width : rectangle.width + scrollbarSize;
            double height = orientation == Orientation.Horizontal ? rectangle.height + scrollbarSize : rectangle.height;
            var scrollbarRectangle = new _Rectangle(left, top, width, height);

            return _ScrollUtility._buildScrollbar(orientation, scrollbarRectangle, viewSize, domManager);
        }

        public void _scrollTo(double x, double y)
        {
            // Offsets are stored and the group moved only when scrolling is on, but the plot list
            // and axes view receive the offsets in every case.
            if (this._canScroll())
            {
                this._scrollY = y;
                this._scrollX = x;
                this._updateScrollContainer();
            }

            this._plotListView._scrollTo(x, y);
            if (this._axesView != null)
            {
                this._axesView._scrollTo(x, y);
            }
        }

        public bool _isHitTested(double x, double y)
        {
            // Tests the point against the coordinate system's current rectangle.
            return this._rectangle().contains(new _Point(x, y));
        }
    }
}
