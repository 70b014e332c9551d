/*
 * Holds a list of coordinate-system views that is rebuilt from the layout definition each time
 * data is loaded. Each plot definition then gets a plot view, which is attached to the coordinate
 * system that matches its definition on type, _hAlign and _vAlign. Definitions that share those
 * three values share one view. Layout, rendering, hit testing, disposal, selection checks and plot
 * traversal all pass down to the coordinate-system views, and the searches also descend into
 * layout views nested inside point views. Until _loadDataSource or _loadDataSources runs, the list
 * is the empty one made by the constructor, so every member acts on nothing.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class _PlotListLayoutView<TOwnerView, TDefinition> : _BaseLayoutView<TOwnerView, TDefinition>, IPlotListLayoutView, IPlotsPaneModel, ILoadDataSource
        where TOwnerView : ILayoutListView
        where TDefinition : IPlotListLayoutDefinition
    {
        /// <summary>
        /// Replaced as a whole by each data load, not filled in place; _coordinateSystemViews hands
        /// out this same list instance.
        /// </summary>
        private List<ICoordinateSystemView> _views;

        public _PlotListLayoutView(TOwnerView ownerView, TDefinition definition)
            : base(ownerView, definition)
        {
            _views = new List<ICoordinateSystemView>();
        }

        public List<ICoordinateSystemView> _coordinateSystemViews()
        {
            return _views;
        }

        /// <summary>
        /// Data labels are bounded by the plot area view's rectangle rather than by the rectangle
        /// passed to this view's layout.
        /// </summary>
        public IRectangle _dataLabelsRectangle()
        {
            return _getPlotAreaView()._getRectangle();
        }

        /// <summary>
        /// Three separate passes, each finished for every coordinate system before the next starts:
        /// all reset, then every plot in every coordinate system lays out its data, then each
        /// coordinate system lays out. No coordinate system runs its own _layoutData until all
        /// plots everywhere have done theirs.
        /// </summary>
        public override void _layoutData()
        {
            foreach (var coordinateSystemView in _coordinateSystemViews())
            {
                coordinateSystemView._resetData();
            }

            foreach (var coordinateSystemView in _coordinateSystemViews())
            {
                foreach (var view in coordinateSystemView._getPlotViews())
                {
                    view._layoutData();
                }
            }

            foreach (var coordinateSystemView in _coordinateSystemViews())
            {
                coordinateSystemView._layoutData();
            }
        }

        /// <summary>
        /// Returns the first view whose definition equals the given one on type, _hAlign and
        /// _vAlign, or null when none does, as before any load. These are the same criteria
        /// _buildCoordinateSystemViews merges on, so a definition folded into another's view still
        /// finds that view.
        /// </summary>
        public ICoordinateSystemView _coordinateSystemView(ICoordinateSystemDefinition coordinateSystemDefinition)
        {
            foreach (var coordinateSystemView in _coordinateSystemViews())
            {
                if (coordinateSystemView._getDefinition()._getType() == coordinateSystemDefinition._getType() &&
                    coordinateSystemView._getDefinition()._hAlign == coordinateSystemDefinition._hAlign &&
                    coordinateSystemView._getDefinition()._vAlign == coordinateSystemDefinition._vAlign)
                {
                    return coordinateSystemView;
                }
            }

            return null;
        }

        protected override void _layoutContent(IRender render, IRectangle rectangle, IRenderContext context)
        {
            // The base content layout runs first; every coordinate system then receives the same
            // full rectangle, so they overlap rather than splitting the area.
            base._layoutContent(render, rectangle, context);
            foreach (var coordinateSystemView in _coordinateSystemViews())
            {
                coordinateSystemView._layout(render, rectangle, context);
            }
        }

        protected override void _renderChildren(IRender render, IRenderContext context)
        {
            foreach (var coordinateSystemView in _coordinateSystemViews())
            {
                // Each coordinate system is drawn twice, first with labels off and then with
                // labels on. Its labels therefore land before the next coordinate system is drawn,
                // and the flag is left true afterwards.
                context._renderLabel = false;
                coordinateSystemView._render(render, context);
                context._renderLabel = true;
                coordinateSystemView._render(render, context);
            }
        }

        /// <summary>
        /// Walks the definitions in order and reuses an already built view that matches on type and
        /// both alignments, otherwise creating one. Example: A(type X, left, top), B(type X, left,
        /// top), C(type Y, left, top) yield two views, from A and C, and B shares A's. A null from
        /// the builder is not kept, so a later matching definition tries to create again.
        /// </summary>
        private List<ICoordinateSystemView> _buildCoordinateSystemViews(IPlotListLayoutDefinition definition)
        {
            List<ICoordinateSystemView> coordinateSystemViews = new List<ICoordinateSystemView>();
            foreach (var coordinateSystemDefinition in definition._coordinateSystemDefinitions)
            {
                ICoordinateSystemView coordinateSystemView = null;
                foreach (var viewKV in coordinateSystemViews)
                {
                    if (viewKV._getDefinition()._getType() == coordinateSystemDefinition._getType() &&
                        viewKV._getDefinition()._hAlign == coordinateSystemDefinition._hAlign &&
                        viewKV._getDefinition()._vAlign == coordinateSystemDefinition._vAlign)
                    {
                        coordinateSystemView = viewKV;
                        break;
                    }
                }

                if (coordinateSystemView == null)
                {
                    coordinateSystemView = _createCoordinateSystemView(coordinateSystemDefinition);
                    if (coordinateSystemView != null)
                    {
                        coordinateSystemViews.push(coordinateSystemView);
                    }
                }
            }

            return coordinateSystemViews;
        }

        /// <summary>
        /// Flattens the plot definitions of all coordinate-system definitions, in order, including
        /// those whose coordinate system was merged into an earlier one's view.
        /// </summary>
        private List<IPlotDefinition> _buildPlotDefinitions()
        {
            var list = new List<IPlotDefinition>();

            var definition = _definition;
            foreach (var coordinateSystemDefinition in definition._coordinateSystemDefinitions)
            {
                foreach (var plotDefinition in coordinateSystemDefinition._plotDefinitions)
                {
                    list.push(plotDefinition);
                }
            }

            return list;
        }

        /// <summary>
        /// The plot is skipped silently when no coordinate-system view matches its definition or
        /// when no plot view can be built.
        /// </summary>
        private void _loadDataSource(IPlotDefinition plotDefinition, IDataSource dataSource)
        {
            ICoordinateSystemDefinition coordinateSystemDefinition = plotDefinition.coordinateSystemDefinition;
            var coordinateSystemView = _coordinateSystemView(coordinateSystemDefinition);
            if (coordinateSystemView != null)
            {
                IPlotView plotView = _createPlotView(plotDefinition, dataSource);
                if (plotView != null)
                {
                    coordinateSystemView._addPlotView(plotView);
                }
            }
        }

        protected ICoordinateSystemView _createCoordinateSystemView(ICoordinateSystemDefinition definition)
        {
            return definition._viewBuilder._buildCoordinateSystemView(this, definition);
        }

        protected IPlotDataModel _createPlotData(IPlotDefinition plotDefinition, IDataSource dataSource)
        {
            return plotDefinition._plotDataBuilder._buildPlotData(plotDefinition, dataSource);
        }

        /// <summary>
        /// Needs both builders. Without _plotDataBuilder nothing is built. With a data builder but
        /// no view builder the data is still built, then dropped, and null is returned.
        /// </summary>
        protected IPlotView _createPlotView(IPlotDefinition definition, IDataSource dataSource)
        {
            IPlotView plotView = null;
            if (definition._plotDataBuilder != null)
            {
                var plotData = _createPlotData(definition, dataSource);
                if (definition._plotViewBuilder != null)
                {
                    plotView = definition._plotViewBuilder._buildPlotView(this, definition, plotData);
                }
            }

            return plotView;
        }

        public override HitTestResult _hitTest(IPoint point, int currentZLevel, IPrediction<HitTestResult> prediction)
        {
            // Coordinate systems are tried from last to first, and the first non-null hit wins.
            // Only when none reports a hit does the base hit test run.
            foreach (var coordinateSystemView in _coordinateSystemViews().concat().reverse<ICoordinateSystemView>())
            {
                HitTestResult result = coordinateSystemView._hitTest(point, currentZLevel, prediction);
                if (result != null)
                {
                    return result;
                }
            }

            return base._hitTest(point, currentZLevel, prediction);
        }

        /// <summary>
        /// Collects, for every point of the plot that has a nested layout list, all plot views that
        /// each nested layout view reports through _findAllPlotViews.
        /// </summary>
        private List<IPlotView> _getChildrenPlotView(IPlotView plotView)
        {
            var childrenPlotView = new List<IPlotView>();
            foreach (var pointView in plotView._getPointViews())
            {
                IPointLayoutListView layoutListView = pointView._pointLayoutListView();
                if (layoutListView != null)
                {
                    foreach (var layoutView in layoutListView._getLayoutViews())
                    {
                        childrenPlotView.push(layoutView._findAllPlotViews().toArray());
                    }
                }
            }

            return childrenPlotView;
        }

        /// <summary>
        /// Disposes each coordinate-system view in the list.
        /// </summary>
        public override void dispose()
        {
            foreach (var coordinateSystemView in _coordinateSystemViews())
            {
                coordinateSystemView.dispose();
            }
        }

        /// <summary>
        /// Returns true at the first plot that has a selected point view, or at the first nested
        /// layout view under a point that reports a selection. Returns false otherwise, including
        /// when no coordinate systems exist.
        /// </summary>
        public override bool _hasSelection()
        {
            foreach (var coordinateSystemView in _coordinateSystemViews())
            {
                var plotViews = coordinateSystemView._getPlotViews();
                for (int i = 0; i < plotViews.Length; ++i)
                {
                    var layoutView = plotViews[i];
                    if (layoutView._hasSelectedPointView())
                    {
                        return true;
                    }

                    foreach (var pointView in layoutView._getPointViews())
                    {
                        IPointLayoutListView layoutListView = pointView._pointLayoutListView();
                        if (layoutListView != null)
                        {
                            foreach (var view in layoutListView._getLayoutViews())
                            {
                                if (view._hasSelection())
                                {
                                    return true;
                                }
                            }
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Depth-first: the callback sees a plot, then the plots in layouts nested under its
        /// points, before the next plot. Cancellation is checked only before each plot at this
        /// level; a null context never cancels.
        /// </summary>
        public override void _traversePlotView<TContext>(ITraverseViewCallBack<IPlotView, TContext> callback, TContext context)
        {
            foreach (var coordinateSystemView in _coordinateSystemViews())
            {
                var plotViews = coordinateSystemView._getPlotViews();
                for (int i = 0; i < plotViews.Length; ++i)
                {
                    var plotView = plotViews[i];
                    if (context != null && context._cancel)
                    {
                        return;
                    }

                    callback(plotView, context);
                    foreach (var pointView in plotView._getPointViews())
                    {
                        IPointLayoutListView layoutListView = pointView._pointLayoutListView();
                        if (layoutListView != null)
                        {
                            foreach (var view in layoutListView._getLayoutViews())
                            {
                                view._traversePlotView(callback, context);
                            }
                        }
                    }
                }
            }
        }

        public override List<IPlotsPaneModel> _plotsPaneViews()
        {
            // This view is its own and only plots pane.
            return new List<IPlotsPaneModel>() { this };
        }

        /// <summary>
        /// For each coordinate system, all of its direct plots are listed first, followed by the
        /// nested plots found under each of them, in the same order.
        /// </summary>
        public override List<IPlotView> _findAllPlotViews()
        {
            IPlotView[] childPlotViews;
            List<IPlotView> plotViews = new List<IPlotView>();
            foreach (var coordinateSystemView in _coordinateSystemViews())
            {
                var plotViewOfCoordinateSystem = coordinateSystemView._getPlotViews();
                for (int i = 0; i < plotViewOfCoordinateSystem.Length; ++i)
                {
                    var plotView = plotViewOfCoordinateSystem[i];
                    plotViews.push(plotView);
                }

                childPlotViews = plotViewOfCoordinateSystem;
                for (int i = 0; i < childPlotViews.Length; ++i)
                {
                    var childPlotView = childPlotViews[i];
                    plotViews.push(_getChildrenPlotView(childPlotView).toArray());
                }
            }

            return plotViews;
        }

        public override ElementType type => ElementType.PlotListLayoutView;

        /// <summary>
        /// Null when the owner view is not an IViewModel, because of the as cast.
        /// </summary>
        public override IViewModel parent => _ownerView as IViewModel;

        /// <summary>
        /// Rebuilt on every read by a traversal with a null context, so it never cancels. Plot
        /// views for which _toPlotModel returns null are left out.
        /// </summary>
        public List<IPlotModel> plots
        {
            get
            {
                var plots = new List<IPlotModel>();
                _traversePlotView<ITraverseContext>(delegate (IPlotView plotView, ITraverseContext context)
                {
                    var plot = _PlotViewModelUtility._toPlotModel(plotView);
                    if (plot != null)
                    {
                        plots.push(plot);
                    }
                }, null);
                return plots;
            }
        }

        public override IQueryInterface queryInterface(string name)
        {
            // Answers these two names itself. Otherwise the first coordinate system returning
            // non-null wins, and the base class is asked last.
            if (name == "plotsPaneModel" || name == "plotListLayoutView")
            {
                return this;
            }

            foreach (var coordinateSystemView in _coordinateSystemViews())
            {
                var obj = coordinateSystemView.queryInterface(name);
                if (obj != null)
                {
                    return obj;
                }
            }

            return base.queryInterface(name);
        }

        /// <summary>
        /// Rebuilds the coordinate-system views from scratch, dropping the previous views with
        /// their plot views, then loads every plot definition against the single given source.
        /// </summary>
        public override void _loadDataSource(IDataSource dataSource)
        {
            _views = _buildCoordinateSystemViews((IPlotListLayoutDefinition)_definition);
            var plotDefinitions = _buildPlotDefinitions();
            foreach (var plotDefinition in plotDefinitions)
            {
                _loadDataSource(plotDefinition, dataSource);
            }
        }

        public void _loadDataSources(IDataSourceDictionary dataSources)
        {
            _views = _buildCoordinateSystemViews((IPlotListLayoutDefinition)_definition);
            var plotDefinitions = _buildPlotDefinitions();
            foreach (var plotDefinition in plotDefinitions)
            {
                // Each plot's source is looked up by its data schema's _name; whatever the lookup
                // returns, including null, is passed on to the plot data builder.
                IDataSource dataSource = dataSources._dataSource(plotDefinition._dataSchema._name);
                _loadDataSource(plotDefinition, dataSource);
            }
        }
    }
}
