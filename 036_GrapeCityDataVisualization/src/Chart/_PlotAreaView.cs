/*
 * Lays out, draws and hit-tests one plot area of a chart, and exposes it as a model with panes,
 * legends and shapes. Layout views are built from the plot area definition, receive data through
 * _loadDataSources, and then get overlays and back and front legend layers. In _layoutInnerContent
 * the legend layers shrink the padded rectangle and the layout views are placed in what both leave
 * free. Rendering paints the back legend layer, then the layout views, then the front legend
 * layer, and _hitTest probes the same layers in the opposite order. Per-pass label lists on the
 * render context are reset before and after each layout and render pass.
 */
namespace GrapeCity.DataVisualization.Chart
{
    using GrapeCity.DataVisualization.Options;
    using GrapeCity.DataVisualization.TypeScript;
    using System;
    using System.Collections.Generic;
    
    public class _PlotAreaView : _BaseLayoutListView<IDvView>, IPlotAreaView, ILayoutListView, IBorderedRectangleView, IRectangleView, IView, IQueryInterface, IIdentityView, IDisposable, IQueryShowTrackerViewModel, IQueryShowViewModel<IShowTrackerViewModel>, IViewModel, IModel, IQueryShowTooltipModel, IPlotAreaModel, IShapeModel
    {
        
        /// <summary>
        /// Cached result of _createIdentityContent; it stays null until _id is first called and is
        /// then reused.
        /// </summary>
        private string _identityContent;
        
        /// <summary>
        /// Legend layer views set only by _buildLegendLayerViews, and only when the legend layer
        /// definition supplies the matching builder, so every use checks them for null.
        /// </summary>
        private ILegendLayerView _backLegendLayerView;
        
        private ILegendLayerView _frontLegendLayerView;
        
        /// <summary>
        /// When set, the next _layout call runs _layoutData before the rectangle layout.
        /// </summary>
        private bool _dataDirty;
        
        protected readonly IPlotAreaDefinition _definition;
        
        private IColorIterator _colorIteratorValue;
        
        public bool _isDataDirty
        {
            get
            {
                return _dataDirty;
            }
            set
            {
                _dataDirty = value;
            }
        }
        
        /// <summary>
        /// The color iterator is created once from the definition's palette color provider and
        /// lives as long as this view; the data starts out not dirty.
        /// </summary>
        public _PlotAreaView(IDvView ownerView, IPlotAreaDefinition definition) : 
                base(ownerView)
        {
            this._definition = definition;
            this._colorIterator = new _ColorIterator(definition._paletteColorProvider);
            this._isDataDirty = false;
        }
        
        /// <summary>
        /// Turns each layout definition into a layout view with this plot area as owner, skipping
        /// any definition for which _createLayoutView returns null.
        /// </summary>
        protected override List<ILayoutView> _createLayoutViews()
        {
            var layoutViews = new List<ILayoutView>();
            foreach (var layoutDefinition in this._createLayoutDefinitions())

            {
                var layoutView = this._createLayoutView(this, layoutDefinition);
                if ((layoutView != null))
                {
                    layoutViews.push(layoutView);
                }
            }
            return layoutViews;
        }
        
        /// <summary>
        /// Builds the id from Basic.um7bg followed by this view's index among the owning view's
        /// plot areas, so two plot areas in one chart get different ids.
        /// </summary>
        protected string _createIdentityContent()
        {
            string index = _getDvView()._indexOfPlotAreaView(this).toString();
            return (Basic.um7bg + index).m4();
        }
        
        protected List<ILayoutDefinition> _createLayoutDefinitions()
        {
            // The definitions come from the plot area definition, its plot options and the axes of
            // its plot area option.
            return _LayoutDefinitionListBuilder.__layoutDefinitionListBuilder._buildLayoutDefinitions(this._definition, this._definition._plotOptions, this._definition._plotAreaOption.axes);
        }
        
        protected override IPaddingOption _paddings()
        {
            return this._definition._plotAreaOption.padding;
        }
        
        /// <summary>
        /// True as soon as any layout view reports a selection; false when there are none.
        /// </summary>
        protected bool _hasSelection()
        {
            foreach (var layoutView in this._getLayoutViews())

            {
                if (layoutView._hasSelection())
                {
                    return true;
                }
            }
            return false;
        }
        
        protected override string _getClassName()
        {
            return Basic.um7bg;
        }
        
        /// <summary>
        /// Data layout, when marked dirty, has to run before the base layout so that rectangles are
        /// measured against current data.
        /// </summary>
        public override void _layout(IRender render, IRectangle rectangle, IRenderContext context)
        {
            if (this._isDataDirty)
            {
                this._layoutData();
            }
            base._layout(render, rectangle, context);
        }
        
        /// <summary>
        /// The three label lists are replaced with new empty lists at the start and end, so the
        /// layout views see only the labels gathered during this pass.
        /// </summary>
        protected override void _layoutInnerContent(IRender render, IRectangle excludedPaddingsRectangle, IRenderContext context)
        {
            render.beginTransform();
            context._labels = new List<_RectangleShape>();
            context._legendsLabels = new List<IRectangle>();
            context._axisLabels = new List<_RectangleShape>();
            // The rectangle is cloned before its size is clamped, so the caller's rectangle is
            // left unchanged.
            excludedPaddingsRectangle = excludedPaddingsRectangle.clone();
            this._applyStyle(render);
            if ((excludedPaddingsRectangle.width < 0))
            {
                excludedPaddingsRectangle.width = 0;
            }
            if ((excludedPaddingsRectangle.height < 0))
            {
                excludedPaddingsRectangle.height = 0;
            }
            context._innerPlotAreaRect = null;
            // plotsMargin values are fractions of the padded rectangle's size. With width 400,
            // margin.left 0.1 and margin.right 0.05, left moves by 40 and width drops by 60 to
            // 340; height works the same way with top and bottom.
            var margin = this._definition._plotAreaOption.plotsMargin;
            context._plotsMarginRectangle = null;
            if ((margin != null))
            {
                var rectangle = excludedPaddingsRectangle.clone();
                double width = rectangle.width;
                double height = rectangle.height;
                rectangle.left += (margin.left * width);
                rectangle.top += (margin.top * height);
                rectangle.width -= ((margin.left * width) + (margin.right * width));
                rectangle.height -= ((margin.top * height) + (margin.bottom * height));
                context._plotsMarginRectangle = rectangle;
            }
            // Each legend layer's _layout returns the space it leaves for the plots; a missing
            // layer leaves the whole padded rectangle.
            var legendLayoutRect = excludedPaddingsRectangle;
            if ((this._backLegendLayerView != null))
            {
                legendLayoutRect = this._backLegendLayerView._layout(render, excludedPaddingsRectangle, context);
            }
            var secondLegendLayoutRect = excludedPaddingsRectangle;
            if ((this._frontLegendLayerView != null))
            {
                secondLegendLayoutRect = this._frontLegendLayerView._layout(render, excludedPaddingsRectangle, context);
            }
            // The space left by both layers is their intersection, clamped to zero size when they
            // do not overlap, and the layout views are placed inside it.
            var intersectionRectangle = _RectangleUtility._intersectionOfRectangle(legendLayoutRect, secondLegendLayoutRect);
            if ((intersectionRectangle.width < 0))
            {
                intersectionRectangle.width = 0;
            }
            if ((intersectionRectangle.height < 0))
            {
                intersectionRectangle.height = 0;
            }
            // _innerPlotAreaRect is a copy exposed to the layout views only while they run and is
            // reset to null after the loop.
            context._innerPlotAreaRect = intersectionRectangle.clone();
            foreach (var layoutView in this._getLayoutViews())

            {
                layoutView._layout(render, intersectionRectangle, context);
            }
            context._innerPlotAreaRect = null;
            context._labels = new List<_RectangleShape>();
            context._plotsMarginRectangle = null;
            context._legendsLabels = new List<IRectangle>();
            context._axisLabels = new List<_RectangleShape>();
            render.restoreTransform();
        }
        
        /// <summary>
        /// Paints the plot area's background and border in one rectangle, and only when the fill is
        /// not transparent or the stroke width is positive.
        /// </summary>
        protected override void _drawView(IRender render, IRenderContext context)
        {
            render.beginTransform();
            this._applyBorderStyle(render);
            this._applyBackgroundStyle(render);
            var rect = this._getRectangle().clone();
            if ((!_ColorUtility._isTransparent(render.fill) 
                        || ((render.strokeWidth != null) 
                        && (render.strokeWidth > 0))))
            {
                double strokeWidth = render.strokeWidth.GetValueOrDefault();
                // The rectangle is inset by half the stroke so the stroke stays inside the bounds:
                // with stroke 2, left 10 and width 100 it is drawn at left 11 with width 98.
                render.drawRect((rect.left + (strokeWidth / 2)), (rect.top + (strokeWidth / 2)), (rect.width - strokeWidth), (rect.height - strokeWidth), null, null);
                rect.inflate(-strokeWidth, -strokeWidth);
            }
            render.restoreTransform();
        }
        
        /// <summary>
        /// The border style is applied only to read the stroke width, then the transform is
        /// restored; children get the rectangle shrunk by that stroke when a border or fill is
        /// painted.
        /// </summary>
        protected override void _renderChildren(IRender render, IRenderContext context)
        {
            render.beginTransform();
            this._applyBorderStyle(render);
            var rectangle = this._getRectangle();
            if ((!_ColorUtility._isTransparent(render.fill) 
                        || ((render.strokeWidth != null) 
                        && (render.strokeWidth > 0))))
            {
                double strokeWidth = render.strokeWidth.GetValueOrDefault();
                rectangle = _RectangleUtility._inflateRectangle(rectangle, -strokeWidth, -strokeWidth);
            }
            render.restoreTransform();
            var regionBuilder = RegionBuilder.defaultRegionBuilder;
            var region = regionBuilder.buildRectangleRegion(rectangle.left, rectangle.top, rectangle.width, rectangle.height);
            var excludedPaddingsRectangle = this._calculateExcludedPaddingsRectangle(rectangle, this._paddings());
            // On this view's own z-level the inner content is drawn inside a group built with the
            // rectangular region; on other z-levels it is drawn straight onto the given render.
            if ((this._zLevel == context._currentZLevel))
            {
                render.drawGroup(null, region, null, (groupRender) => 
                {
                    this._renderInnerContent(groupRender, excludedPaddingsRectangle, context);
                }
                );
                return;
            }
            this._renderInnerContent(render, excludedPaddingsRectangle, context);
        }
        
        /// <summary>
        /// Paint order is back legend layer, then layout views in list order, then front legend
        /// layer, so later items are painted over earlier ones; _hitTest checks them in reverse.
        /// </summary>
        protected override void _renderInnerContent(IRender render, IRectangle excludedPaddingRectangle, IRenderContext context)
        {
            // hasSelectionInPlotArea holds only for this render pass and is set back to false at
            // the end.
            context.hasSelectionInPlotArea = this._hasSelection();
            render.beginTransform();
            this._applyStyle(render);
            context._labels = new List<_RectangleShape>();
            context._legendsLabels = new List<IRectangle>();
            context._axisLabels = new List<_RectangleShape>();
            if ((this._backLegendLayerView != null))
            {
                this._backLegendLayerView._render(render, context);
            }
            foreach (var layoutView in this._getLayoutViews())

            {
                layoutView._render(render, context);
            }
            if ((this._frontLegendLayerView != null))
            {
                this._frontLegendLayerView._render(render, context);
            }
            render.restoreTransform();
            context._labels = new List<_RectangleShape>();
            context._legendsLabels = new List<IRectangle>();
            context._axisLabels = new List<_RectangleShape>();
            context.hasSelectionInPlotArea = false;
        }
        
        /// <summary>
        /// Applies the plot area's general style, then its text style, to the render state.
        /// </summary>
        protected void _applyStyle(IRender render)
        {
            _OptionUtility._applyStyleOption(render, this._definition._plotAreaOption.style);
            _OptionUtility._applyTextStyleOption(render, this._definition._plotAreaOption.textStyle);
        }
        
        /// <summary>
        /// Fill styles are applied from the chart-wide config style, then the plot area style, then
        /// plotAreaStyle, so the most specific style is applied last.
        /// </summary>
        protected override void _applyBackgroundStyle(IRender render)
        {
            base._applyBackgroundStyle(render);
            _OptionUtility._applyFillStyleFromStyleOption(render, this._definition._dvConfigOption.style);
            _OptionUtility._applyFillStyleFromStyleOption(render, this._definition._plotAreaOption.style);
            _OptionUtility._applyFillStyleFromStyleOption(render, this._definition._plotAreaOption.plotAreaStyle);
        }
        
        /// <summary>
        /// Line styles follow the same order as the background: chart-wide config, plot area style,
        /// then plotAreaStyle.
        /// </summary>
        protected override void _applyBorderStyle(IRender render)
        {
            base._applyBorderStyle(render);
            _OptionUtility._applyLineStyleFromStyleOption(render, this._definition._dvConfigOption.style);
            _OptionUtility._applyLineStyleFromStyleOption(render, this._definition._plotAreaOption.style);
            _OptionUtility._applyLineStyleFromStyleOption(render, this._definition._plotAreaOption.plotAreaStyle);
        }
        
        /// <summary>
        /// Returns the first category value view on the axis whose area contains the point, or null
        /// when the axis is null or no view contains it.
        /// </summary>
        private IViewModel _findCategoryValueView(IAxisView axisView, IPoint point)
        {
            if ((axisView != null))
            {
                foreach (var categoryValueView in axisView._categoryValueViews())

                {
                    if (categoryValueView.contains(point))
                    {
                        return categoryValueView;
                    }
                }
            }
            return null;
        }
        
        /// <summary>
        /// Asks every plot view found under the layout views to generate its overlays.
        /// </summary>
        private void _generateOverlays()
        {
            foreach (var plotView in this._getPlotViews())

            {
                plotView._generateOverlays();
            }
        }
        
        /// <summary>
        /// The built-in legend layer definition is picked from the plot area plugins and the plugin
        /// collection. One set of legend views is built and shared by both the back and the front
        /// layer builders, and a layer is created only when its builder exists.
        /// </summary>
        private void _buildLegendLayerViews()
        {
            var plugins = this._definition._plotAreaOption.plugins;
            var pluginCollection = this._definition._pluginCollection;
            var legendLayerDefinition = _BuildInLegendLayerDefinitionBuilderCollection._buildInLegendLayerDefinitionBuilders()._legendLayerDefinition(plugins, pluginCollection);
            var legendViews = new _LegendViewsBuilder(legendLayerDefinition._getLegendViewBuilder()).build(this);
            if ((legendLayerDefinition._backLegendLayerViewBuilder != null))
            {
                this._backLegendLayerView = legendLayerDefinition._backLegendLayerViewBuilder._buildLegendLayerView(this, legendViews);
            }
            if ((legendLayerDefinition._frontLegendLayerViewBuilder != null))
            {
                this._frontLegendLayerView = legendLayerDefinition._frontLegendLayerViewBuilder._buildLegendLayerView(this, legendViews);
            }
        }
        
        public IColorIterator _colorIterator
        {
            get
            {
                return this._colorIteratorValue;
            }
            private set
            {
                this._colorIteratorValue = value;
            }
        }
        
        public IPlotAreaDefinition _getDefinition()
        {
            return this._definition;
        }
        
        public IDvView _getDvView()
        {
            return this._ownerView;
        }
        
        /// <summary>
        /// Flattens the plot views found under each layout view into one list, in layout view
        /// order.
        /// </summary>
        public List<IPlotView> _getPlotViews()
        {
            var plotViews = new List<IPlotView>();
            foreach (var layoutView in this._getLayoutViews())

            {
                plotViews.push(layoutView._findAllPlotViews().toArray());
            }
            return plotViews;
        }
        
        /// <summary>
        /// Back layer legend views come first, then front layer ones; a missing layer adds nothing.
        /// </summary>
        public List<ILegendView> _getLegendViews()
        {
            var legendViews = new List<ILegendView>();
            if ((this._backLegendLayerView != null))
            {
                legendViews.push(this._backLegendLayerView._getLegendViews().toArray());
            }
            if ((this._frontLegendLayerView != null))
            {
                legendViews.push(this._frontLegendLayerView._getLegendViews().toArray());
            }
            return legendViews;
        }
        
        /// <summary>
        /// Order matters: data is loaded into every layout view that accepts data sources, then
        /// overlays are generated from the plot views, and only then are the legend layers built
        /// with this plot area.
        /// </summary>
        public void _loadDataSources(IDataSourceDictionary dataSources)
        {
            foreach (var layoutView in this._getLayoutViews())

            {
                if ((layoutView is ILoadDataSource))
                {
                    (layoutView as ILoadDataSource)._loadDataSources(dataSources);
                }
            }
            this._generateOverlays();
            this._buildLegendLayerViews();
        }
        
        /// <summary>
        /// Lays out data in each layout view first, then refreshes every legend view so the legends
        /// reflect that data.
        /// </summary>
        public override void _layoutData()
        {
            foreach (var layoutView in this._getLayoutViews())

            {
                layoutView._layoutData();
            }
            this._refreshLegendViews();
        }
        
        private void _refreshLegendViews()
        {
            var legendViews = this._getLegendViews();
            GrapeCity.DataVisualization.TypeScript.ArrayExtension.forEach(legendViews, (legendView) => 
            {
                legendView._refresh();
            }
            );
        }
        
        public override IPlotAreaView _getPlotAreaView()
        {
            return this;
        }
        
        /// <summary>
        /// Computed on first call and cached, so the id does not change later even if this view's
        /// index among the plot areas does.
        /// </summary>
        public override string _id()
        {
            if ((this._identityContent == null))
            {
                this._identityContent = this._createIdentityContent();
            }
            return this._identityContent;
        }
        
        /// <summary>
        /// The point is tested against the front legend layer first, then the layout views from
        /// last to first, then the back legend layer, and finally the plot area itself; the first
        /// non-null result wins.
        /// </summary>
        public override HitTestResult _hitTest(IPoint point, int currentZLevel, IPrediction<HitTestResult> prediction)
        {
            HitTestResult hitTestResult = null;
            var rectangle = this._getRectangle();
            // With no rectangle, or on this view's z-level with the point outside it, the base hit
            // test decides. On other z-levels the children are still probed even when the point
            // lies outside.
            if (((rectangle == null) 
                        || ((this._zLevel == currentZLevel) 
                        && !rectangle.contains(point))))
            {
                return base._hitTest(point, currentZLevel, prediction);
            }
            if ((this._frontLegendLayerView != null))
            {
                hitTestResult = this._frontLegendLayerView._hitTest(point, currentZLevel, prediction);
                if ((hitTestResult != null))
                {
                    return hitTestResult;
                }
            }
            foreach (var layoutView in this._getLayoutViews().slice().reverse())

            {
                hitTestResult = ((layoutView != null) ? layoutView._hitTest(point, currentZLevel, prediction) : null);
                if ((hitTestResult != null))
                {
                    return hitTestResult;
                }
            }
            if ((this._backLegendLayerView != null))
            {
                hitTestResult = this._backLegendLayerView._hitTest(point, currentZLevel, prediction);
                if ((hitTestResult != null))
                {
                    return hitTestResult;
                }
            }
            // The plot area itself is hit only on its own z-level. A prediction that rejects the
            // result gives null here instead of falling through to the base hit test.
            if ((this._zLevel == currentZLevel))
            {
                hitTestResult = new HitTestResult(point, this, this, ElementType.PlotArea, null);
                if (((prediction != null) 
                            && !prediction.predicate(hitTestResult)))
                {
                    return null;
                }
                return hitTestResult;
            }
            return base._hitTest(point, currentZLevel, prediction);
        }
        
        /// <summary>
        /// The base view is disposed first, then whichever legend layers were built.
        /// </summary>
        public override void dispose()
        {
            base.dispose();
            if ((this._backLegendLayerView != null))
            {
                this._backLegendLayerView.dispose();
            }
            if ((this._frontLegendLayerView != null))
            {
                this._frontLegendLayerView.dispose();
            }
        }
        
        /// <summary>
        /// Walks every plot in every pane. For plots whose queryInterface answers Basic.um7bf, it
        /// takes the first series and, when that is a cartesian series view, looks up the category
        /// value view under (x, y) on its group's x axis; the first match that is an
        /// IShowTrackerViewModel is returned, otherwise null.
        /// </summary>
        public IShowTrackerViewModel _queryRelatedViewModel(double x, double y)
        {
            IShowTrackerViewModel showTrackerViewModel = null;
            IPoint point = new _Point(x, y);
            foreach (var plotsPaneModel in this.plotsPanes)

            {
                foreach (var plot in plotsPaneModel.plots)

                {
                    if ((plot.queryInterface(Basic.um7bf) != null))
                    {
                        var series = GrapeCity.DataVisualization.TypeScript.ArrayExtension.get((plot as ICartesianPlotModel).seriesList, 0);
                        if ((series is ICartesianSeriesView))
                        {
                            showTrackerViewModel = (this._findCategoryValueView(((series as ICartesianSeriesView)._getCartesianGroupView()._xAxisView()), point) as IShowTrackerViewModel);
                            if ((showTrackerViewModel != null))
                            {
                                return showTrackerViewModel;
                            }
                        }
                    }
                }
            }
            return showTrackerViewModel;
        }
        
        /// <summary>
        /// Same search as _queryRelatedViewModel, except that plots are selected by queryInterface
        /// for Basic.um7bg and the match must be an IShowTooltipModel.
        /// </summary>
        public IShowTooltipModel queryRelatedTooltipViewModel(double x, double y)
        {
            IShowTooltipModel showTooltipModel = null;
            IPoint point = new _Point(x, y);
            foreach (var plotsPaneModel in this.plotsPanes)

            {
                foreach (var plot in plotsPaneModel.plots)

                {
                    if ((plot.queryInterface(Basic.um7bg) != null))
                    {
                        var series = GrapeCity.DataVisualization.TypeScript.ArrayExtension.get((plot as ICartesianPlotModel).seriesList, 0);
                        if ((series is ICartesianSeriesView))
                        {
                            showTooltipModel = (this._findCategoryValueView(((series as ICartesianSeriesView)._getCartesianGroupView()._xAxisView()), point) as IShowTooltipModel);
                            if ((showTooltipModel != null))
                            {
                                return showTooltipModel;
                            }
                        }
                    }
                }
            }
            return showTooltipModel;
        }
        
        public ElementType type
        {
            get
            {
                return ElementType.PlotArea;
            }
        }
        
        public IViewModel parent
        {
            get
            {
                return _ownerView;
            }
        }
        
        /// <summary>
        /// Row of the plot area from its option, or 0 when the option has no row.
        /// </summary>
        public int row
        {
            get
            {
                var row = this._definition._plotAreaOption.row;
                if ((row != null))
                {
                    return row.Value;
                }
                return 0;
            }
        }
        
        /// <summary>
        /// Column of the plot area from its option, or 0 when the option has no column.
        /// </summary>
        public int column
        {
            get
            {
                var column = this._definition._plotAreaOption.column;
                if ((column != null))
                {
                    return column.Value;
                }
                return 0;
            }
        }
        
        /// <summary>
        /// Built fresh on each read from _getLegendViews, so it follows the back-then-front order
        /// and skips null entries.
        /// </summary>
        public List<ILegendModel> legends
        {
            get
            {
                var legends = new List<ILegendModel>();
                foreach (var layoutView in this._getLegendViews())

                {
                    if ((layoutView != null))
                    {
                        legends.push(new ILegendModel[] {
                                    layoutView});
                    }
                }
                return legends;
            }
        }
        
        /// <summary>
        /// Built fresh on each read by collecting the plots pane views of every layout view in
        /// layout view order.
        /// </summary>
        public List<IPlotsPaneModel> plotsPanes
        {
            get
            {
                var plotsPanes = new List<IPlotsPaneModel>();
                foreach (var layoutView in this._getLayoutViews())

                {
                    plotsPanes.push(layoutView._plotsPaneViews().toArray());
                }
                return plotsPanes;
            }
        }
        
        /// <summary>
        /// A single rectangle shape centered on this view's rectangle and sized to its width and
        /// height.
        /// </summary>
        public List<IShape> shapes
        {
            get
            {
                var shapes = new List<IShape>();
                var rectangle = this._getRectangle();
                shapes.push(new IShape[] {
                            new _RectangleShape(rectangle.center.x, rectangle.center.y, rectangle.width, rectangle.height, 0)});
                return shapes;
            }
        }
        
        /// <summary>
        /// Answers with this view for any of the six names Basic.um7bh through Basic.um7bm; every
        /// other name is passed to the base class.
        /// </summary>
        public override IQueryInterface queryInterface(string name)
        {
            if ((((name == Basic.um7bh) 
                        || ((name == Basic.um7bi) 
                        || (name == Basic.um7bj))) 

                        || ((name == Basic.um7bk) 
                        || ((name == Basic.um7bl) 
                        || (name == Basic.um7bm)))))
            {
                return this;
            }
            return base.queryInterface(name);
        }
    }
}
