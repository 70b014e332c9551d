/*
 * Holds a Cartesian coordinate system's axis views, split into horizontal and vertical lists, and
 * drives them through the data, layout, render, hit-test and scroll passes. Plots get axis views
 * through _attachAxisView. It reuses a view whose definition shares the axis option, or it builds
 * a new one and adds it both to its orientation list and to a lazily created _AxesView group.
 * _layoutData runs the plugin additionals, then builds scales, then initializes each plot's axes,
 * and finally adjusts origins against the first (major) axis of the other orientation. After each
 * content layout the scroll container is disposed and recreated only when the plot list or an axes
 * group can scroll.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.DataVisualization.Chart
{
    public abstract class _CartesianCoordinateSystemView :
        _ScrollableCoordinateSystemView<ILayoutView, ICoordinateSystemDefinition, ICartesianPlotListView>,
        ICartesianCoordinateSystemView, IScrollableContainerOwner
    {
        /// <summary>
        /// Owned by this view and replaced on every content layout, so at most one container is
        /// alive; it is disposed again in dispose.
        /// </summary>
        private IScrollableContainer _scrollableContainer;
        /// <summary>
        /// Axis views in attach order; index 0 is what _getMajorHorizontalAxisView returns and what
        /// _applyAxes treats as the major horizontal axis.
        /// </summary>
        private List<IAxisView> _horizontalAxisViews = new List<IAxisView>();
        /// <summary>
        /// Vertical counterpart of the list above; index 0 is the major vertical axis.
        /// </summary>
        private List<IAxisView> _verticalAxisViews = new List<IAxisView>();

        /// <summary>
        /// The constructor sets this to null, and _resetData finds the bar extension through
        /// _BarExtension._barExtension(this) instead of reading this property.
        /// </summary>
        public _BarExtension _barExtension { get; set; }

        /// <summary>
        /// Read by _createScrollbar: when one of these flags is false, no scrollbar of that
        /// orientation is built even if the content can scroll.
        /// </summary>
        protected bool _horizontalScrollbarVisible = true;
        protected bool _verticalScrollbarVisible = true;

        /// <summary>
        /// Backing fields for the lazily created axes groups; they stay null until first requested.
        /// </summary>
        private _AxesView _horizontalAxesView_;
        private _AxesView _verticalAxesView_;
        /// <summary>
        /// Builds the horizontal group through the overridable _createAxesView on the first call
        /// and returns the same instance afterwards, so callers never get null.
        /// </summary>
        protected _AxesView _horizontalAxesView()
        {
            if (this._horizontalAxesView_ == null)
            {
                this._horizontalAxesView_ = this._createAxesView(Orientation.Horizontal);
            }
            return this._horizontalAxesView_;
        }
        protected _AxesView _verticalAxesView()
        {
            if (this._verticalAxesView_ == null)
            {
                this._verticalAxesView_ = this._createAxesView(Orientation.Vertical);
            }
            return this._verticalAxesView_;
        }

        /// <summary>
        /// Fallback used by _getLayoutPolicy when no built-in or plugin builder supplies a policy.
        /// </summary>
        protected abstract ICoordinateSystemViewLayoutPolicy _createDefaultLayoutPolicy();

        public _CartesianCoordinateSystemView(ILayoutView ownerView, ICoordinateSystemDefinition coordinateSystemDefinition)
            : base(ownerView, coordinateSystemDefinition)
        {
            this._barExtension = null;
        }

        /// <summary>
        /// Returns the first attached horizontal axis, or null while none has been attached.
        /// </summary>
        protected IAxisView _getMajorHorizontalAxisView()
        {
            List<IAxisView> horizontalAxisViews = this._getHorizontalAxisViews();
            return horizontalAxisViews.Count > 0 ? horizontalAxisViews[0] : null;
        }

        protected IAxisView _getMajorVerticalAxisView()
        {
            List<IAxisView> verticalAxisViews = this._getVerticalAxisViews();
            return verticalAxisViews.Count > 0 ? verticalAxisViews[0] : null;
        }

        protected ICoordinateSystemViewLayoutPolicy _getLayoutPolicy()
        {
            // Asks the built-in builder collection, given the plot area's plugins and the plugin
            // collection, for a policy that fits this view.
            ICoordinateSystemViewLayoutPolicy policy = _BuildInCoordinateSystemViewLayoutPolicyBuilderCollection._defaultBuildInCoordinateSystemLayoutBuilderCollection()._coordinateSystemLayoutPolicy(
                this, this._definition._plotAreaOption.plugins, 
                this._definition._pluginCollection);
            if (policy == null)
            {
                return this._createDefaultLayoutPolicy();
            }
            return policy;
        }

        protected override ICartesianPlotListView _createPlotListView()
        {
            return new _CartesianPlotListView(this);
        }

        public virtual void _renderCartesianSystem(IRender render, IRenderContext context)
        {
        }
        protected override void _renderChildren(IRender render, IRenderContext context)
        {
            // Plots are drawn only in the non-label pass, while axes and the base children are
            // drawn in every pass.
            if (!context._renderLabel)
            {
                this._plotListView._renderCartesianSystem(render, context);
            }
            // Axes render after the plots, so they paint on top of plot content.
            this._renderAxesViews(render, context);
            base._renderChildren(render, context);
        }

        protected void _renderAxesViews(IRender render, IRenderContext context)
        {
            this._horizontalAxesView()._render(render, context);
            this._verticalAxesView()._render(render, context);
        }

        protected void _applyInnerFillStyle(IRender render)
        {
            _OptionUtility._copyFillStyleFromStyleOption(
                render, this._definition._plotAreaOption.innerPlotAreaStyle);
        }

        protected void _applyInnerBorderStyle(IRender render)
        {
            _OptionUtility._copyLineStyleFromStyleOption(
                render, this._definition._plotAreaOption.innerPlotAreaStyle);
            // When the inner plot area style supplies no line style, a default stroke color is
            // applied so the border still gets a stroke.
            if (render.stroke == null)
            {
                _StyleUtility._applyStroke(render, _CssColor._defaultStyleColor());
            }
        }

        protected virtual IAxisView _createAxisView(ICoordinateSystemView coordinateSystemView, IAxisDefinition axisDefinition)
        {
            // A definition that does not expose an IAxisViewBuilder yields null, and
            // _attachAxisView then registers nothing.
            IAxisViewBuilder axisViewBuilder = axisDefinition.queryInterface("IAxisViewBuilder") as IAxisViewBuilder;
            return axisViewBuilder == null ? null : axisViewBuilder.buildAxisView(coordinateSystemView, axisDefinition);
        }

        protected virtual _AxesView _createAxesView(Orientation axisOrientation)
        {
            return new _AxesView(this, axisOrientation);
        }

        /// <summary>
        /// Clears the bar cluster groups, when a bar extension exists, and every axis data model,
        /// so the next _layoutData starts from empty models.
        /// </summary>
        public override void _resetData()
        {
            _BarExtension barExtension = _BarExtension._barExtension(this);
            if (barExtension != null)
            {
                barExtension._resetClusterGroups();
            }
            this._getHorizontalAxisViews().ForEach(a => a._resetAxisDataModel());
            this._getVerticalAxisViews().ForEach(a => a._resetAxisDataModel());
        }

        public override void _layoutData()
        {
            // The base layout runs first, before any axis work here.
            base._layoutData();

            // Additionals are applied to every axis before any scale is created, and all scales
            // exist before plots initialize their axes.
            this._getHorizontalAxisViews().ForEach(a => this._addtionalForHorizontalAxisView(a));
            this._getVerticalAxisViews().ForEach(a => this._addtionalForVerticalAxisView(a));
            this._getHorizontalAxisViews().ForEach(a => a._createAxisScale());
            this._getVerticalAxisViews().ForEach(a => a._createAxisScale());

            // Assumes every plot view implements ICartesianPlotView, because the cast result is
            // used without a check.
            IPlotView[] plotViews = this._getPlotViews();
            for (int i = 0; i < plotViews.Length; i++)
            {
                (plotViews[i] as ICartesianPlotView)._initAxis();
            }

            // Origin adjustment reads scales of both orientations, so it runs only after all of
            // them are built.
            this._applyAxes();
        }

        protected override void _layoutContent(IRender render, IRectangle rectangle, IRenderContext context)
        {
            base._layoutContent(render, rectangle, context);

            // The old container is disposed before a new one is considered, so repeated layouts
            // never leave extra containers behind.
            if (this._scrollableContainer != null)
            {
                this._scrollableContainer.dispose();
                this._scrollableContainer = null;
            }
            if (this._canScroll())
            {
                this._scrollableContainer = new _ScrollableContainer(this);
            }
        }

        /// <summary>
        /// Picks the axis definition a plot uses for an axis option. The wanted orientation is X to
        /// horizontal and Y to vertical, swapped when the plot's swapAxes is set; for example,
        /// swapAxes true with type X wants Vertical. With no matching definition the result is
        /// null. With one, it is returned if its option's plots list names this plot or its
        /// orientation matches, else null. With several, the first with the wanted orientation is
        /// returned, or null.
        /// </summary>
        protected IAxisDefinition _findAxisDefintion(List<IAxisDefinition> axisDefinitions, IPlotDefinition plotDefinition, GrapeCity.DataVisualization.Options.IAxisOption axisOption)
        {
            bool swapAxes = plotDefinition._plotConfigOption.swapAxes;
            string plotName = plotDefinition._plotOption.name;

            Orientation orientation = swapAxes ?
                axisOption.type == global::GrapeCity.DataVisualization.Options.AxisType.X ? Orientation.Vertical : Orientation.Horizontal :
                axisOption.type == global::GrapeCity.DataVisualization.Options.AxisType.X ? Orientation.Horizontal : Orientation.Vertical;
            // Matches on the option reference, and rebinds only the local parameter, so the
            // caller's list is left as it was.
            axisDefinitions = axisDefinitions.Where(a => a._option == axisOption).ToList();
            if (axisDefinitions.Count == 0)
            {
                return null;
            }
            if (axisDefinitions.Count == 1)
            {
                IAxisDefinition axisDefinition = axisDefinitions[0];
                if (GrapeCity.DataVisualization.TypeScript.ArrayExtension.indexOf(axisDefinition._option.plots, plotName) >= 0)
                {
                    return axisDefinition;
                }
                if (axisDefinition._orientation == orientation)
                {
                    return axisDefinition;
                }
                return null;
            }
            return axisDefinitions.Find(x => x._orientation == orientation);
        }

        /// <summary>
        /// Returns the attached views of the definition's orientation whose definition shares its
        /// option; a definition with neither orientation gives an empty list.
        /// </summary>
        protected virtual List<IAxisView> _getAttachedAxisViews(IAxisDefinition axisDefinition, bool? isForwardDirection)
        {
            if (axisDefinition._orientation == Orientation.Horizontal)
            {
                return _getHorizontalAxisViews().Where(a => a._getDefinition()._option == axisDefinition._option).ToList();
            }
            else if (axisDefinition._orientation == Orientation.Vertical)
            {
                return _getVerticalAxisViews().Where(a => a._getDefinition()._option == axisDefinition._option).ToList();
            }
            return new List<IAxisView>();
        }

        /// <summary>
        /// The axis view that shows the axis option for the plot: the one already attached for it,
        /// else a new one built from its axis definition; null when no axis definition fits.
        /// </summary>
        public IAxisView _attachAxisView(GrapeCity.DataVisualization.Options.IAxisOption axisOption, IPlotDefinition plotDefinition, bool? isForwardDirection = null)
        {
            IAxisDefinition axisDefinition = this._findAxisDefintion(this._getDefinition()._axisDefinitions, plotDefinition, axisOption);
            if (axisDefinition == null)
            {
                return null;
            }
            // Reusing an existing view keeps one view per axis option and orientation even when
            // many plots attach to it.
            List<IAxisView> attachedAxisViews = this._getAttachedAxisViews(axisDefinition, isForwardDirection);
            if (attachedAxisViews.Count > 0)
            {
                return attachedAxisViews[0];
            }
            IAxisView axisView = this._createAxisView(this, axisDefinition);
            if (axisView != null)
            {
                // Registers the view both in the flat list used for data and layout and in the
                // axes group used for rendering, hit testing and scrolling.
                bool horizontal = axisDefinition._orientation == Orientation.Horizontal;
                (horizontal ? this._horizontalAxisViews : this._verticalAxisViews).Add(axisView);
                (horizontal ? this._horizontalAxesView() : this._verticalAxesView())._add(axisView);
            }
            return axisView;
        }

        /// <summary>
        /// Every horizontal axis with a scale adjusts its origin against the major vertical axis
        /// and passes its configured origin to that axis's domain adjustment; vertical axes do the
        /// same against the major horizontal axis. With two scaled horizontal axes and one vertical
        /// axis, the vertical axis's domain is adjusted twice, once with each horizontal origin.
        /// </summary>
        protected void _applyAxes()
        {
            IAxisView majorHValue = this._getMajorHorizontalAxisView();
            IAxisView majorVValue = this._getMajorVerticalAxisView();

            foreach (IAxisView x in this._getHorizontalAxisViews())
            {
                if (x._scaleModel._hasScale())
                {
                    if (majorVValue != null)
                    {
                        List<double?> origins = new List<double?> { x._getDefinition()._option.origin };
                        x._adjustOrigin(majorVValue._getDefinition()._option, majorVValue);
                        majorVValue._scaleModel._adjustScaleDomain(majorVValue._getDefinition()._option, origins);
                    }
                }
            }

            foreach (IAxisView y in this._getVerticalAxisViews())
            {
                if (y._scaleModel._hasScale())
                {
                    if (majorHValue != null)
                    {
                        y._adjustOrigin(majorHValue._getDefinition()._option, majorHValue);
                        List<double?> origins = new List<double?> { y._getDefinition()._option.origin };
                        majorHValue._scaleModel._adjustScaleDomain(majorHValue._getDefinition()._option, origins);
                    }
                }
            }
        }

        /// <summary>
        /// The plot list is checked first, and the axes groups are consulted, and created if
        /// needed, only when the plot list cannot scroll.
        /// </summary>
        public bool _canScroll()
        {
            if (this._plotListView._canScroll())
            {
                return true;
            }
            _AxesView horizontalAxesView = this._horizontalAxesView();
            _AxesView verticalAxesView = this._verticalAxesView();
            return horizontalAxesView._canScroll() || verticalAxesView._canScroll();
        }

        /// <summary>
        /// Overridable area that sets where scrollbars go and which points _isHitTested accepts.
        /// </summary>
        protected virtual IRectangle _scrollRect()
        {
            return this._plotListView._getRectangle();
        }

        public override HitTestResult _hitTest(IPoint point, int currentZLevel, IPrediction<HitTestResult> prediction)
        {
            // A view on another z-level never reports a hit.
            if (this._zLevel != currentZLevel)
            {
                return null;
            }

            // Tries the base hit test first, then vertical axes, then horizontal axes, and returns
            // the first non-null result, so base children win where they overlap axes.
            HitTestResult result = base._hitTest(point, currentZLevel, prediction);
            if (result != null)
            {
                return result;
            }
            result = this._verticalAxesView()._hitTest(point, currentZLevel, prediction);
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

        /// <summary>
        /// Returns the live field rather than a copy, so changes made through it alter the set of
        /// attached axes.
        /// </summary>
        public List<IAxisView> _getHorizontalAxisViews()
        {
            return this._horizontalAxisViews;
        }
        public List<IAxisView> _getVerticalAxisViews()
        {
            return this._verticalAxisViews;
        }
        public GrapeCity.DataVisualization.Options.ISizeOption _innerMinSize()
        {
            return this._definition._plotAreaOption.innerMinSize;
        }

        public bool _horizontalCanScroll()
        {
            return this._horizontalAxesView()._canScroll();
        }

        public bool _verticalCanScroll()
        {
            return this._verticalAxesView()._canScroll();
        }

        public override void dispose()
        {
            // The base is disposed first, then the scroll container is released and cleared.
            base.dispose();
            if (this._scrollableContainer != null)
            {
                this._scrollableContainer.dispose();
                this._scrollableContainer = null;
            }
        }

        /// <summary>
        /// Returns null when the scrollbar of that orientation is hidden or when the DV view offers
        /// no DOM manager.
        /// </summary>
        public IScrollbar _createScrollbar(Orientation orientation)
        {
            if (orientation == Orientation.Horizontal)
            {
                if (!this._horizontalScrollbarVisible)
                {
                    return null;
                }
            }
            if (orientation == Orientation.Vertical)
            {
                if (!this._verticalScrollbarVisible)
                {
                    return null;
                }
            }
            IDomElementManager domManager = _DvViewUtility._domManager(this._getLayoutView()._getPlotAreaView()._getDvView());
            if (domManager == null)
            {
                return null;
            }

            IRectangle rawRect = this._scrollRect();
            IRectangle plotListRect = this._plotListView._getRectangle();
            IRectangle rect;
            if (orientation == Orientation.Horizontal)
            {
                // Trims the bar by how far the scroll rect reaches past the plot list: a scroll
                // rect right edge of 500 with a plot list right edge of 460 gives d 40, so the
                // width shrinks by 40; if the plot list reaches further, d is 0.
                double d = Math.Max(0.0, rawRect.right - plotListRect.right);
                rect = new _Rectangle(rawRect.left, rawRect.top, rawRect.width - d, rawRect.height);
            }
            else
            {
                // Same trim for the vertical bar, using the bottom edges and shrinking the height.
                double d = Math.Max(0.0, rawRect.bottom - plotListRect.bottom);
                rect = new _Rectangle(rawRect.left, rawRect.top, rawRect.width, rawRect.height - d);
            }

            // The plot list's logical size sets the scrollable extent of the bar.
            return _ScrollUtility._buildScrollbar(orientation, rect, this._plotListView._getLogicSize(), domManager);
        }

        /// <summary>
        /// The same offset goes to the plot list and both axes groups, so plots and axes stay
        /// aligned while scrolling.
        /// </summary>
        public virtual void _scrollTo(double x, double y)
        {
            this._plotListView._scrollTo(x, y);
            this._horizontalAxesView()._scrollTo(x, y);
            this._verticalAxesView()._scrollTo(x, y);
        }

        public bool _isHitTested(double x, double y)
        {
            return this._scrollRect().contains(new _Point(x, y));
        }

        /// <summary>
        /// Applies the built-in and plugin additionals to one horizontal axis, passing all
        /// horizontal views as its siblings.
        /// </summary>
        private void _addtionalForHorizontalAxisView(IAxisView a)
        {
            _BuildInAxisAddtionalCollection._buildInAxisAddtionals()._applyAxisViewAddtional(
                a, this._getHorizontalAxisViews(), this._definition._dvConfigOption.plugins,
                this._definition._pluginCollection);
        }

        /// <summary>
        /// Vertical counterpart, passing all vertical views as siblings.
        /// </summary>
        private void _addtionalForVerticalAxisView(IAxisView a)
        {
            _BuildInAxisAddtionalCollection._buildInAxisAddtionals()._applyAxisViewAddtional(
                a, this._getVerticalAxisViews(), this._definition._dvConfigOption.plugins,
                this._definition._pluginCollection);
        }
    }
}
