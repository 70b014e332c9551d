/*
 * Builds a parallel-coordinates style plot view that holds one series view per data series, one
 * axis view per category value that has a dimension, and a lazily built, cached list of
 * dimensions. The dimension values are filled from the point views. Layout rebuilds the list of
 * visual views as series views followed by point views. Drawing renders the axes first and then a
 * copy of that list, reordered by the definition's comparer when one is set, and keeps the copy
 * for hit testing. Hit testing walks the copy from the end, so the view drawn last is tested
 * first. Clearing the dimension cache in _layoutData makes the next request rebuild it from
 * current data.
 */
using GrapeCity.DataVisualization.TypeScript;
#nullable disable warnings
using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public abstract class _BaseParallelPlotView<TOwnerView, TSeriesView, TPlotDefinition, TPlotDataModel> :
        _BasePlotView<TOwnerView, TPlotDefinition, TPlotDataModel, IParallelPointView>, IParallelPlotView
        where TOwnerView : IPlotListLayoutView
        where TSeriesView : IParallelSeriesView
        where TPlotDefinition : IParallelPlotDefinition
        where TPlotDataModel : IParallelPlotDataModel
    {
        /// <summary>
        /// Replaced by _attachCoordinateSystem; it stays empty until that runs.
        /// </summary>
        private List<IParallelAxisView1> _axisViews = new List<IParallelAxisView1>();

        /// <summary>
        /// Holds the draw-ordered copy made by the last _draw. Layout empties it, so hit testing
        /// falls back to _visualViews until the next draw.
        /// </summary>
        private List<IView> _pureContanerView = new List<IView>();

        /// <summary>
        /// Filled during layout with the series views first and the point views after them.
        /// </summary>
        public List<IView> _visualViews { get; private set; } = new List<IView>();

        /// <summary>
        /// A null value means the cache is not built yet, and _getDimensions builds it on first
        /// use.
        /// </summary>
        private List<IDimension> _dimensions;

        protected readonly List<TSeriesView> _seriesViews;

        public _BaseParallelPlotView(TOwnerView layoutView, TPlotDefinition definition, TPlotDataModel plotData) : base(layoutView, definition, plotData)
        {
            // Series views are created once here and are not rebuilt by later layouts.
            _seriesViews = _createSeriesViews();
        }

        protected override void _applyConditionFormattingRule(IConditionalFormattingRule rule)
        {
            // Rules of type "chart" go to every series view instead of the base plot handling.
            if (rule._option.type == "chart")
            {
                var seriesViews = _getParallelSeriesViews();
                for (var s = 0; s < seriesViews.Length; s++)
                {
                    seriesViews[s]._applyConditionFormattingRule(rule);
                }
            }
            else
            {
                base._applyConditionFormattingRule(rule);
            }
        }

        protected override void _afterApplyConditionFormattingRules()
        {
            var seriesViews = _getParallelSeriesViews();
            for (var s = 0; s < seriesViews.Length; s++)
            {
                seriesViews[s]._afterApplyConditionFormattingRules();
            }
            // Series views finish their rule handling before the base class does.
            base._afterApplyConditionFormattingRules();
        }

        protected override void _attachCoordinateSystem(List<IAxisOption> axisOptions)
        {
            // Only category axis options are passed, and they are paired with category values by
            // position.
            _axisViews = _createAxisViews(
                _dataModel._getCategoryValues(),
                axisOptions.filter(a => a.type == AxisType.Category)
            );
        }

        public override void _layoutData()
        {
            // Clearing the cache forces _getDimensions to rebuild the dimensions against the data
            // just laid out.
            _dimensions = null;
            base._layoutData();
        }

        protected override void _layoutContent(IRender render, IRectangle rectangle, IRenderContext context)
        {
            base._layoutContent(render, rectangle, context);
            _visualViews.setLength(0);
            _pureContanerView.setLength(0);
            _layoutSeriesViews(render, rectangle, context);
            // Point views come after series views, so the reverse walk in _hitTest tries points
            // before series when no draw-ordered copy exists.
            foreach (var view in _getPointViews())
            {
                _visualViews.push(view);
            }
        }

        protected void _layoutSeriesViews(
            IRender render,
            IRectangle rectangle,
            IRenderContext context
        )
        {
            foreach (var view in _seriesViews)
            {
                _visualViews.push(view);
                view._layout(render, rectangle, context);
            }
        }

        protected List<IParallelAxisView1> _createAxisViews(IParallelCategoryValueModel[] categoryValues, List<IAxisOption> axisOptions)
        {
            var axisViews = new List<IParallelAxisView1>();
            for (var i = 0; i < categoryValues.Length; i++)
            {
                // Options are matched by index. With three category values and two category
                // options, the third axis gets a default _AxisOption(null, null).
                var option = i < axisOptions.Count ? axisOptions[i] : new _AxisOption(null, null);
                var categoryValue = categoryValues[i];
                var dimension = _getCategoryDimension(categoryValue);
                // Categories without a dimension get no axis. When the plot does not have exactly
                // one value definition, the dimension list is empty and no axes are created.
                if (dimension == null)
                {
                    continue;
                }
                var view = _createAxisView(categoryValue, option, dimension);
                if (view != null)
                {
                    axisViews.push(view);
                }
            }
            return axisViews;
        }

        protected virtual IParallelAxisView1 _createAxisView(IParallelCategoryValueModel categoryValue, IAxisOption option, IDimension dimension)
        {
            return new _ParallelAxisView(this, option, categoryValue, dimension);
        }

        protected List<IDimension> _getDimensions()
        {
            if (_dimensions == null)
            {
                var valueDefinitions = ((IParallelPlotDefinition)_dataModel._definition())._getValueDefinitions();
                // Only exactly one value definition yields dimensions. Zero or several value
                // definitions give an empty list.
                var valueDefinition = valueDefinitions.Length == 1 ? valueDefinitions[0] : null;
                if (valueDefinition != null)
                {
                    _dimensions = _createDimensions(valueDefinition, _dataModel._getCategoryValues());
                    // _dimensions is assigned before this call. The append goes back through
                    // _getCategoryDimension and _getDimensions, and the assignment lets that path
                    // read the cache instead of building again.
                    _appendPointValuesToDimenions();
                }
                else
                {
                    _dimensions = new List<IDimension>();
                }
            }
            return _dimensions;
        }

        protected IDimension _getCategoryDimension(IParallelCategoryValueModel categoryValue)
        {
            var dimensions = _getDimensions();
            // The dimension list is indexed by the category's position in the data model. An
            // unknown category gives -1 and returns null.
            var categoryIndex = _dataModel._getCategoryValues().indexOf(categoryValue);
            if (categoryIndex < dimensions.Count && 0 <= categoryIndex)
            {
                return dimensions[categoryIndex];
            }
            return null;
        }

        protected List<IDimension> _createDimensions(IValueEncodingDefinition valueDefinition, IParallelCategoryValueModel[] categoryValues)
        {
            var dimensions = new List<IDimension>();
            var dimensionBuilder = new _DimensionBuilder();
            var coordinateSystem = _coordinateSystemView()._getDefinition();
            // Unlike _attachCoordinateSystem, this keeps only category options that are attached
            // to at least one plot.
            var axisOptions = _getDefinition()._axisOptions.filter(x => x.type == AxisType.Category && x.plots.Count > 0);
            // When the coordinate system is parallel, its shared parallel axis option is used for
            // categories past the end of the per-category options.
            var axisOption = !(coordinateSystem is IParallelCoordinateSystemDefinition) ? null : ((IParallelCoordinateSystemDefinition)coordinateSystem)._getParallelAxisOption();
            // Sum is the aggregate when the value definition does not carry one of its own.
            Aggregate? aggregate = !(valueDefinition is IAggregateValueEncodingDefinition) ? Aggregate.Sum : ((IAggregateValueEncodingDefinition)valueDefinition)._getAggregate();
            for (var i = 0; i < categoryValues.Length; i++)
            {
                var option = i < axisOptions.Count ? axisOptions[i] : axisOption;
                var categoryValue = categoryValues[i];
                var field = categoryValue._getDataFieldDefinition();
                // A temporary aggregate encoding over this category's field is built with the
                // value definition's sort and null settings. Only the default scale type of the
                // result is used below.
                var dimension = dimensionBuilder.build(
                    new _AggregateValueEncodingDefinition(_getDefinition() as IPlotDefinition, field, valueDefinition._sortDefinition, valueDefinition._excludeNulls, aggregate),
                    option
                );
                var definition = new _DimensionDefinition(valueDefinition, new List<IDataFieldDefinition> { field }, dimension._getDefinition()._getDefaultScaleType());
                dimensions.push(new _Dimension(definition, categoryValue._getLabel()));
            }
            return dimensions;
        }

        protected void _appendPointValuesToDimenions()
        {
            foreach (var pointView in _filterPointViews())
            {
                var point = (IParallelPointView)pointView;
                var dimension = _getCategoryDimension(point._getCategoryValue());
                var pointValue = point._getValue();
                // On non-ordinal dimensions, a point's value is added only when it is present and
                // not NaN.
                if (dimension._getDefinition()._getDefaultScaleType() != global::GrapeCity.DataVisualization.Options.ValueScaleType.Ordinal)
                {
                    if (pointValue._value().HasValue && !Functions.isNaN(pointValue._value()))
                    {
                        dimension._addValue(pointValue);
                    }
                }
                else
                {
                    // On ordinal dimensions, raw values become 1-based indices in order of first
                    // appearance. Raw values "A", "B", "A" become 1, 2, 1.
                    var dimensionValues = dimension._dimensionValues();
                    var hasSameValue = false;
                    foreach (var dimensionValue in dimensionValues)
                    {
                        if (Equals(dimensionValue.rawValue, pointValue.rawValue))
                        {
                            pointValue._updatevalue(dimensionValue._value());
                            hasSameValue = true;
                            break;
                        }
                    }
                    if (!hasSameValue)
                    {
                        // An unseen raw value takes the next index, Count + 1, and is stored as a
                        // new dimension value carrying that index.
                        pointValue._updatevalue(dimensionValues.Count + 1);
                        var newDimensionValue = new _DimensionValue(pointValue.rawValue, null, null);
                        newDimensionValue._updatevalue(pointValue._value());
                        dimension._addValue(newDimensionValue);
                    }
                }
            }
        }

        protected List<TSeriesView> _createSeriesViews()
        {
            var seriesViews = new List<TSeriesView>();
            var plotData = _dataModel;
            var seriesList = plotData._getSeriesList();
            // Series whose view factory returns null are skipped, so a view's index may differ
            // from its series' index.
            for (int i = 0; i < seriesList.Length; i++)
            {
                var series = seriesList[i];
                var seriesView = _createSeriesView(series);
                if (seriesView != null)
                {
                    seriesViews.push(seriesView);
                }
            }
            return seriesViews;
        }

        protected abstract TSeriesView _createSeriesView(IParallelSeriesDataModel series);

        public override HitTestResult _hitTest(IPoint point, int currentZLevel, IPrediction<HitTestResult> prediction)
        {
            // Views on another z-level never match, and their children are not tested.
            if (this._zLevel != currentZLevel)
            {
                return null;
            }

            // The draw-ordered copy is preferred so that hit order matches what was rendered.
            var patenContainerViewsOrPureContanerView = _pureContanerView.Count > 0 ?
                _pureContanerView :
                _visualViews;

            // The walk runs from the end so the topmost view wins. The first non-null result stops
            // it.
            for (var i = patenContainerViewsOrPureContanerView.Count - 1; 0 <= i; i--)
            {
                var view = patenContainerViewsOrPureContanerView[i];
                var hitTestResult = view._hitTest(point, currentZLevel, prediction);
                if (hitTestResult != null)
                {
                    return hitTestResult;
                }
            }
            // The base hit test runs only when no child view matched.
            return base._hitTest(point, currentZLevel, prediction);
        }

        public IParallelPlotDataModel _getParallelPlotDataModel()
        {
            return (IParallelPlotDataModel)_dataModel;
        }

        public List<IParallelAxisView1> _getAxisViews()
        {
            return _axisViews;
        }

        public IParallelSeriesView[] _getParallelSeriesViews()
        {
            // Returns a new array each call, so changing it does not change _seriesViews.
            return _seriesViews.asArray<IParallelSeriesView>().toArray();
        }

        public override List<IPointView> _getPointViews()
        {
            var points = new List<IPointView>();
            // Builds a new list on each call, holding points in series order and then in each
            // series' traversal order.
            _seriesViews.ForEach(seriesView =>
            {
                seriesView._traversePointView<ITraverseContext>((view, context) =>
                {
                    points.push(view);
                }, null);
            });
            return points;
        }

        public override bool _hasSelectedPointView()
        {
            // Returns true at the first series that reports a selected point.
            foreach (var seriesView in _seriesViews)
            {
                if (seriesView._hasSelectedPointView())
                {
                    return true;
                }
            }
            return false;
        }

        public override void _draw(IRender render, IRenderContext context)
        {
            // Axes are rendered before the visual views so that the series and points draw over
            // them.
            foreach (var axisView in _getAxisViews())
            {
                axisView._render(render, context);
            }

            // Sorting a copy leaves the layout order of _visualViews intact. Storing the copy
            // makes hit testing follow the draw order.
            var visualViews = _visualViews.slice();
            _pureContanerView = visualViews;

            if (this._definition._visualViewOrderComparer != null)
            {
                visualViews.sort((a, b) => _definition._visualViewOrderComparer._compare(a, b));
            }

            for (var i = 0; i < visualViews.Count; i++)
                visualViews[i]._render(render, context);
        }

        public override IQueryInterface queryInterface(string name)
        {
            // Answers the parallel plot interface itself and leaves every other name to the base
            // class.
            if (name == "IParallelPlotView")
            {
                return this;
            }
            return base.queryInterface(name);
        }

        public List<IParallelSeriesModel> seriesList
        {
            get
            {
                // A new list is built on each read, and series views that do not convert to a
                // model are left out.
                var list = new List<IParallelSeriesModel>();
                foreach (TSeriesView _view in _seriesViews)
                {
                    var model = _ParallelPlotViewModelUtility._toParallelSeriesModel((IViewModel)_view);
                    if (model != null)
                    {
                        list.push(model);
                    }
                }

                return list;
            }
        }
    }
}
