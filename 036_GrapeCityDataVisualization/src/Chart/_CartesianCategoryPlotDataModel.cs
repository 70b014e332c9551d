/*
 * Builds the chart data for a Cartesian plot whose x axis comes from a category encoding.
 * _initialize runs the steps in a fixed order. It first builds the category dimension and a tree
 * of category groups from the data source. It then builds one group per value definition, or a
 * linked positive and negative pair per value definition when a detail definition sits in the
 * mirror group, and adds series to each group. Next it queries leaf points for each group, then
 * hands each point to the series with the same group and detail value. The category dimension, the
 * category tree and the hash-keyed caches of dimension values are shared state that later steps
 * read, so the category step must come first.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// Category-axis model: the x dimension and category tree are built once from the whole data
    /// source, while each group holds its own y dimension.
    /// </summary>
    public class _CartesianCategoryPlotDataModel : _CartesianPlotDataModel, ICartesianCategoryPlotDataModel
    {
        /// <summary>
        /// Set once by the constructor and passed to every group; the x dimension is built from it.
        /// </summary>
        protected readonly ICartesianCategoryEncodingDefinition _categoryEncodingDefinition;
        /// <summary>
        /// Stays null until _createCategoryDimension runs, and is then passed to each group as the
        /// parent or category dimension.
        /// </summary>
        protected IDimension _categoryDimension;
        /// <summary>
        /// Holds only the root nodes of the category tree; nested category fields hang below as
        /// children. Point output is walked in this tree's order.
        /// </summary>
        protected List<IDimensionValueGroup> _categoryModels;
        /// <summary>
        /// No querying happens here; _initialize must be called before the category models, groups
        /// or points hold any data.
        /// </summary>
        public _CartesianCategoryPlotDataModel(IDataSource dataSource, ICartesianPlotDefinition definition, ICartesianCategoryEncodingDefinition categoryEncodingDefinition)
            : base(dataSource, definition)
        {
            _categoryEncodingDefinition = categoryEncodingDefinition;
            _categoryModels = new List<IDimensionValueGroup>();
            _categoryDimension = null;
        }
        /// <summary>
        /// _createCategoryDimension assigns a new list, so a reference taken before _initialize
        /// keeps pointing at the empty list made in the constructor.
        /// </summary>
        public List<IDimensionValueGroup> categoryModels
        {
            get { return _categoryModels; }
        }
        /// <summary>
        /// Only the first detail definition in the mirror group is used; any later ones are
        /// ignored. A non-null result switches both group building and point querying into mirror
        /// mode.
        /// </summary>
        protected ISingleDataFieldDetailEncodingDefinition _findMirrorDetailEncodingDefinition()
        {
            var detailDefinitions = _cartesianPlotDefinition()._detailDefinitions().filter((_) => _._group == _Cartesian2dKeys._mirror);
            return detailDefinitions.Count > 0 ? detailDefinitions.get(0) : null;
        }
        /// <summary>
        /// Reads _categoryDimension, so it needs _createCategoryDimension to have run first;
        /// otherwise the groups get a null category dimension.
        /// </summary>
        private List<ICartesianGroupDataModel> _buildGroups(IDataSource dataSource, ICartesianPlotDefinition def)
        {
            var valueDefinitions = def._valueDefinitions();
            var mirrorDetailDefinition = _findMirrorDetailEncodingDefinition();
            return mirrorDetailDefinition != null ? this._buildMirrorGroups(dataSource, mirrorDetailDefinition, valueDefinitions, _categoryEncodingDefinition, _categoryDimension)
                : this._buildNormalGroups(dataSource, valueDefinitions, _categoryEncodingDefinition, _categoryDimension);
        }
        /// <summary>
        /// One group per value definition, each with a y dimension built from the full data source
        /// and a slice of all its data; an empty definition array gives an empty list.
        /// </summary>
        private List<ICartesianGroupDataModel> _buildNormalGroups(IDataSource dataSource, IValueEncodingDefinition[] valueDefinitions, ICartesianCategoryEncodingDefinition categoryEncodingDefinition, IDimension categoryDimension)
        {
            IDimension yDimension = null;
            var groups = new List<ICartesianGroupDataModel>();
            foreach (var valueDefinition in valueDefinitions)
            {
                yDimension = _createYDimension(valueDefinition, dataSource);
                groups.push(this._createGroup(categoryDimension,
                                              yDimension,
                                              categoryEncodingDefinition,
                                              valueDefinition,
                                              dataSource._slice()));
            }
            return groups;
        }
        /// <summary>
        /// Splits the data by the mirror field. The first query grouping becomes the positive side
        /// and the second the negative side; any third or later grouping is dropped. For two value
        /// definitions and mirror values A and B, the result is [A/v1, B/v1, A/v2, B/v2]. Which
        /// value lands on which side depends on the mirror detail's sort definition.
        /// </summary>
        private List<ICartesianGroupDataModel> _buildMirrorGroups(IDataSource dataSource, ISingleDataFieldDetailEncodingDefinition detailEncodingDefinition, IValueEncodingDefinition[] valueDefinitions, ICartesianCategoryEncodingDefinition categoryEncodingDefinition, IDimension categoryDimension)
        {
            var queryGroupings = this._buildQueryGroupingsForMirrorValue(dataSource, detailEncodingDefinition);
            var groups = new List<ICartesianGroupDataModel>();
            // With no groupings, both detail values get a null key; with one grouping, only the
            // negative side does.
            var positiveDetailValue = new _DetailValue(detailEncodingDefinition, queryGroupings.Count > 0 ? queryGroupings.get(0).key : null);
            var negativeDetailValue = new _DetailValue(detailEncodingDefinition, queryGroupings.Count > 1 ? queryGroupings.get(1).key : null);
            foreach (var valueDefinition in valueDefinitions)
            {
                // i stays 0 and only serves as the bounds of the fallback slice used when a mirror
                // side has no grouping.
                var i = 0;
                var positiveGroup = this._createGroup(queryGroupings.Count > 0 ? queryGroupings.get(0)._dataSlices : dataSource._slice(i, i), positiveDetailValue, categoryEncodingDefinition, valueDefinition, categoryDimension, false);
                var negativeGroup = this._createGroup(queryGroupings.Count > 1 ? queryGroupings.get(1)._dataSlices : dataSource._slice(i, i), negativeDetailValue, categoryEncodingDefinition, valueDefinition, categoryDimension, true);
                groups.push(positiveGroup);
                // The two sides point at each other so that either one can reach its counterpart.
                positiveGroup._mirrorGroup = negativeGroup;
                negativeGroup._mirrorGroup = positiveGroup;
                groups.push(negativeGroup);
            }
            return groups;
        }
        /// <summary>
        /// Wraps the side's slices in a new data source built through the default builders and the
        /// plot's plugins. The y dimension therefore reflects only that side's rows. The parent
        /// dimension is passed through as the group's category dimension.
        /// </summary>
        private ICartesianMirrorGroupDataModel _createGroup(IDataSlices dataSlices, IDetailValue detailValue, ICartesianCategoryEncodingDefinition categoryEncodingDefinition, IValueEncodingDefinition valueEncodingDefinition, IDimension parentGroupDimension, bool isNegativeMirrorGroup)
        {
            var dataSource = _BuildInDataSourceBuilderCollection._defaultBuildInDataSourceBuilders()._buildDataSourceWithSlices(dataSlices, null, this._cartesianPlotDefinition()._pluginCollection);
            var yDimension = this._createYDimension(valueEncodingDefinition, dataSource);
            return new _CartesianMirrorGroupDataModel(this, parentGroupDimension, yDimension, categoryEncodingDefinition, valueEncodingDefinition, (dataSource != null) ? dataSource._slice() : null, detailValue, isNegativeMirrorGroup);
        }
        /// <summary>
        /// The order matters: category dimension, then groups, then series, then points, then
        /// point-to-series matching. Each step reads what the one before it stored.
        /// </summary>
        public override void _initialize()
        {
            this._createCategoryDimension();
            var groups = this._buildGroups(this._dataSource, this._cartesianPlotDefinition());
            // Series are attached before points are made so that _createPointsWithMirror has
            // series to fill.
            this._createGroupSeriesList(groups);
            this.___groups = groups;
            // One flat point list covers all groups; each point also records its group, which the
            // matching below relies on.
            this.___points = this._createPoints(groups);
            this.___seriesList = new List<ICartesianSeriesDataModel>();
            foreach (var group in groups)
            {
                // Every group receives the full point list, but only points whose group equals the
                // series' group are taken.
                this._createPointsWithMirror(this.___points, group._seriesList());
                this._excludeNullsFilterSeriesList(group._seriesList());
                // Only the null-filtered series of each group go into the plot-level series list.
                this.___seriesList.push(group._filteredSeriesList().toArray());
            }
        }
        /// <summary>
        /// Returns the plot's whole data source, so the category tree spans all rows, not just one
        /// group's.
        /// </summary>
        protected IDataSource _getCategoryModelsDataSource()
        {
            return _dataSource;
        }
        /// <summary>
        /// Builds the x dimension and the category tree from the same data source. It then caches
        /// the dimension's current values by the hash of their keys and raw value, so that category
        /// values already present can be recognised.
        /// </summary>
        protected void _createCategoryDimension()
        {
            var dataSource = _getCategoryModelsDataSource();
            _categoryDimension = this._createXDimension(_categoryEncodingDefinition, dataSource);
            _categoryModels = this._createCategoryModels(dataSource);
            var cachedXDimensionValues = new _Map<DataValueType, IDimensionValue>();
            var dvs = _categoryDimension._dimensionValues();
            foreach (var dv in dvs)
            {
                cachedXDimensionValues._set(_generateHashKey(dv._keys, dv.rawValue), dv);
            }

            // On a Manual scale, category values from the tree that the dimension lacks are
            // appended. Each appended item gets the dimension's value count after the add: the
            // first item added to a dimension holding 3 values gets 4.
            if (_categoryDimension._getDefinition()._getDefaultScaleType() == global::GrapeCity.DataVisualization.Options.ValueScaleType.Manual)
            {
                var chartModels = this._buildDimensionValues(_categoryModels);
                foreach (var item in chartModels)
                {
                    if (!cachedXDimensionValues._has(_generateHashKey(item._keys, item.rawValue)))
                    {
                        _categoryDimension._addValue(item);
                        item._updatevalue(_categoryDimension._dimensionValues().Count);
                    }
                }
            }
            // On an Ordinal scale only the root list is sorted by key with the default comparer;
            // child groups keep the order the query gave them.
            if (_categoryDimension._getDefinition()._getDefaultScaleType() == global::GrapeCity.DataVisualization.Options.ValueScaleType.Ordinal)
            {
                _categoryModels.sort((a, b) => _DataValueTypeComparer._defaultDataValueTypeComparer._compare(a.key, b.key));
            }
        }
        /// <summary>
        /// Queries the data source grouped by every category field and turns the resulting grouping
        /// tree into a tree of dimension value groups. The encoding is read from the plot
        /// definition, not from _categoryEncodingDefinition. A null data source gives an empty
        /// list.
        /// </summary>
        protected List<IDimensionValueGroup> _createCategoryModels(IDataSource dataSource)
        {
            var encodingDefinition = _cartesianPlotDefinition()._getEncodingsDefinition()._getCategoryEncodingDefinition() as ICartesianCategoryEncodingDefinition;
            var dataFieldDefinitions = encodingDefinition._dataFieldDefinitions.slice();
            var orderByOptions = new List<QueryOrderByOption>();
            // The order option is built from the first category field, taken before the list is
            // reversed below.
            orderByOptions.push(new QueryOrderByOption(encodingDefinition._dataSliceSortDefinition, dataFieldDefinitions.get(0)));
            // When nulls are excluded, the category filter is attached to each grouping level, so
            // rows with null category values form no groups.
            var filterDefinition = encodingDefinition._excludeNulls ? _FilterDefinition._categoryFilter : null;
            var groupByOptions = new List<QueryGroupByOption>();
            // The group-by options are added in reverse field order, matching the reversed
            // category list that _createPoints groups by, so both trees nest the same way.
            foreach (var dataFieldDefinition in dataFieldDefinitions.reverse())
            {
                groupByOptions.push(new QueryGroupByOption(new _GroupingDefinition(dataFieldDefinition, encodingDefinition._sortDefinition, filterDefinition, encodingDefinition._dateMode), null));
            }
            var aggregateOptions = new List<QueryAggregateOption>();
            //附加选项
            aggregateOptions.push(this._buildTextQueryAggregateOptions().toArray());
            var dimensionValueGroups = new List<IDimensionValueGroup>();
            if (dataSource != null)
            {
                // The traversal passes the parent group it created, or null for a root. Each new
                // group is attached to its parent's children or, at the root, to the result list.
                _TreeNodeUtility._traverseGrouping<IDimensionValueGroup, IQueryGrouping>(_BuildInQueryBuilderCollection._defaultBuildInQueryBuilders()._dataSourceQuery(dataSource, null, this._definition()._pluginCollection)
                    .aggregate(aggregateOptions)
                    .orderBy(orderByOptions)
                    .groupBy(groupByOptions)
                    .query().groups,
                    null, 0, (item, node, i) =>
                    {
                        // Only leaf groups keep the aggregated item (for example the text
                        // aggregates); inner groups get null.
                        var group = new _DimensionValueGroup(node.key, node._dataSlices, item, node._getChildren().Count == 0 ? node.item : null);
                        if (item != null)
                        {
                            item._getChildren().push(group);
                        }
                        else
                        {
                            dimensionValueGroups.push(group);
                        }
                        return group;
                    });
            }
            return dimensionValueGroups;
        }
        /// <summary>
        /// Adds series to groups. With a non-mirror detail definition, only the first one is used:
        /// the whole data source is grouped by its field, and every group gets one series per
        /// grouping value, built from that grouping's slices. Without one, each group gets a single
        /// series over its own slices with a null detail value. A null series from _createSeries is
        /// skipped.
        /// </summary>
        protected void _createGroupSeriesList(List<ICartesianGroupDataModel> groups)
        {
            var detailslist = this._cartesianPlotDefinition()._detailDefinitions().filter((_) => _._group != _Cartesian2dKeys._mirror);
            if (detailslist != null && detailslist.Count > 0)
            {
                var detailDefinition = detailslist.get(0);
                var query = _BuildInQueryBuilderCollection._defaultBuildInQueryBuilders()._dataSourceQuery(_dataSource, null, this._definition()._pluginCollection);
                var queryGroupByOptions = new List<QueryGroupByOption>();
                queryGroupByOptions.push(new QueryGroupByOption(new _GroupingDefinition(detailDefinition._dataFieldDefinition, detailDefinition._sortDefinition, null, null), null));
                // The series loop is nested inside the grouping walk, so each group's series list
                // follows the detail grouping order.
                _TreeNodeUtility._traverseDFS(query.groupBy(queryGroupByOptions).query().groups, (queryGrouping, i) =>
                {
                    foreach (var group in groups)
                    {
                        var series = this._createSeries(group, new _DetailValue(detailDefinition, queryGrouping.key), queryGrouping._dataSlices);
                        if (series != null)
                        {
                            group._seriesList().push(series);
                        }
                    }

                }, 0);
            }
            else
            {
                foreach (var group in groups)
                {
                    var series = this._createSeries(group, null, group._dataSlices);
                    if (series != null)
                    {
                        group._seriesList().push(series);
                    }
                }
            }
        }
        /// <summary>
        /// Compares every point with every series, so the cost is points times series. A point
        /// joins a series when the two share a group and have equal detail values, or both have
        /// none.
        /// </summary>
        private void _createPointsWithMirror(List<ICartesianPointDataModel> points, List<ICartesianSeriesDataModel> seriesList)
        {
            foreach (var point in points)
            {
                foreach (var series in seriesList)
                {
                    if (point._group() == series._group() &&
                        ((point._detailValue() != null && series._detailValue() != null && _DetailValueEqualityComparer._detailValueEqualityComparer._equalsWith(point._detailValue(), series._detailValue())) ||
                         (point._detailValue() == null && series._detailValue() == null)))
                    { series.points().push(point); point._setSeries(series); }
                }
            }
        }
        /// <summary>
        /// Builds points group by group. Each group gets one query that nests mirror, then detail,
        /// then category fields, with aggregate columns for the value and labels. The leaves become
        /// points, bucketed by x hash key. The buckets are then emitted in category-tree order, so
        /// points whose category is not in _categoryModels are dropped.
        /// </summary>
        protected virtual List<ICartesianPointDataModel> _createPoints(List<ICartesianGroupDataModel> groups)
        {
            var categoryEncodingDefinition = (this._cartesianPlotDefinition()._getEncodingsDefinition()._getCategoryEncodingDefinition() as ICartesianCategoryEncodingDefinition);
            // Reversed copy of the category fields. Its last entry is the encoding's first field,
            // and the group-by nesting below follows this order.
            var categoryDataFieldDefinitions = categoryEncodingDefinition._dataFieldDefinitions.slice().reverse();
            var detailDefinitions = this._cartesianPlotDefinition()._detailDefinitions().filter((_) => _._group != _Cartesian2dKeys._mirror);
            var mirrorDetailDefinition = this._findMirrorDetailEncodingDefinition();
            var points = new List<ICartesianPointDataModel>();
            foreach (var group in groups)
            {
                var xDimension = group._x();
                // Filled only for a Manual x scale; otherwise _createXDimensionValue always makes
                // a new value.
                var cachedXDimensionValues = new _Map<DataValueType, IDimensionValue>();
                if (xDimension._getDefinition()._getDefaultScaleType() == global::GrapeCity.DataVisualization.Options.ValueScaleType.Manual)
                {
                    var dvs = xDimension._dimensionValues();
                    foreach (var dv in dvs)
                    {
                        cachedXDimensionValues._set(_generateHashKey(dv._keys, dv.rawValue), dv);
                    }
                }
                var yDimension = group._y();
                // Keyed by raw value alone, unlike the x cache; filled only for a Manual y scale.
                var cachedYDimensionValues = new _Map<DataValueType, IDimensionValue>();
                if (yDimension._getDefinition()._getDefaultScaleType() == global::GrapeCity.DataVisualization.Options.ValueScaleType.Manual)
                {
                    var dvs = yDimension._dimensionValues();
                    foreach (var dv in dvs)
                    {
                        cachedYDimensionValues._set(dv.rawValue, dv);
                    }
                }
                var aggregateOptions = new List<QueryAggregateOption>();
                var query = _BuildInQueryBuilderCollection._defaultBuildInQueryBuilders()._dataSourceQuery(_dataSource, null, this._definition()._pluginCollection);
                var queryGroupByOptions = new List<QueryGroupByOption>();
                var queryFilterOptions = new List<QueryFilterOption>();
                // Group-by order sets the tree's levels: mirror field on top if present, then the
                // first detail field, then the category fields. The code below peels the levels
                // off in that same order.
                if (mirrorDetailDefinition != null)
                {
                    queryGroupByOptions.push(new QueryGroupByOption(new _GroupingDefinition(mirrorDetailDefinition._dataFieldDefinition, mirrorDetailDefinition._sortDefinition, null, null), null));
                }
                if (detailDefinitions.Count > 0)
                {
                    var detailDefinition = detailDefinitions.get(0);
                    queryGroupByOptions.push(new QueryGroupByOption(new _GroupingDefinition(detailDefinition._dataFieldDefinition, detailDefinition._sortDefinition, null, null), null));
                }
                if (categoryEncodingDefinition._excludeNulls)
                {
                    queryFilterOptions.push(new QueryFilterOption(categoryDataFieldDefinitions, _FilterDefinition._categoryFilter));
                }
                foreach (var dataFieldDefinition in categoryDataFieldDefinitions)
                {
                    queryGroupByOptions.push(new QueryGroupByOption(new _GroupingDefinition(dataFieldDefinition, categoryEncodingDefinition._sortDefinition, null, categoryEncodingDefinition._dateMode), null));
                }
                var valueDefinition = group._yValueDefinition();
                if (valueDefinition is IAggregateValueEncodingDefinition)
                {
                    var aggregateValueDefinition = valueDefinition as IAggregateValueEncodingDefinition;
                    var dataFieldDefinition = aggregateValueDefinition._getDataFieldDefinition();
                    var aggregate = aggregateValueDefinition._getAggregate();
                    // A missing aggregate defaults to none, so the alias is still well formed: no
                    // aggregate on field Sales gives "none_Sales". _getYDimensionValues rebuilds
                    // the same alias to read the result.
                    if (!aggregate.HasValue)
                    {
                        aggregate = Aggregate.none;
                    }
                    var alias = aggregate.Value + "_" + dataFieldDefinition._dataField._name;
                    if (aggregateValueDefinition._excludeNulls)
                    {
                        // The value filter is applied only when this value definition excludes
                        // nulls.
                        queryFilterOptions.push(new QueryFilterOption(new List<IDataFieldDefinition> { dataFieldDefinition }, _FilterDefinition._valueFilter));
                    }

                    aggregateOptions.push(new QueryAggregateOption(dataFieldDefinition, aggregate.Value, alias));
                }
                else if (valueDefinition is IRangeValueEncodingDefinition)
                {
                    // A range value yields two aggregates: the minimum of the lower field and the
                    // maximum of the upper field, under aliases like "min_<lower>" and
                    // "max_<upper>".
                    var rangeValueDefinition = valueDefinition as IRangeValueEncodingDefinition;
                    var lowerFieldDefinition = rangeValueDefinition._lowerFieldDefinition;
                    var upperFieldDefinition = rangeValueDefinition._upperFieldDefinition;
                    var aggregateLower = Aggregate.min;
                    var aliasLower = aggregateLower + "_" + lowerFieldDefinition._dataField._name;
                    var aggregateUpper = Aggregate.max;
                    var aliasUpper = aggregateUpper + "_" + upperFieldDefinition._dataField._name;
                    if (rangeValueDefinition._excludeNulls)
                    {
                        queryFilterOptions.push(new QueryFilterOption(new List<IDataFieldDefinition> { lowerFieldDefinition, upperFieldDefinition }, _FilterDefinition._valueFilter));
                    }
                    aggregateOptions.push(new QueryAggregateOption(lowerFieldDefinition, aggregateLower, aliasLower));
                    aggregateOptions.push(new QueryAggregateOption(upperFieldDefinition, aggregateUpper, aliasUpper));
                }
                var lastCategoryDataFieldDefinition = categoryDataFieldDefinitions.get(categoryDataFieldDefinitions.Count - 1); // Category
                // The first category field is also carried unaggregated under the alias
                // "none_<field>", so its raw value is on each leaf item.
                aggregateOptions.push(new QueryAggregateOption(lastCategoryDataFieldDefinition, Aggregate.none, (Aggregate.none + "_" + lastCategoryDataFieldDefinition._dataField._name)));
                aggregateOptions.push(this._buildLegendQueryAggregateOptions().toArray());
                aggregateOptions.push(this._buildTextQueryAggregateOptions().toArray());
                aggregateOptions.push(this._buildTooltipQueryAggregateOptions().toArray());
                // Filters are applied before grouping and aggregating.
                var queryGroupings = query.filter(queryFilterOptions).groupBy(queryGroupByOptions).aggregate(aggregateOptions).query();
                List<IQueryGrouping> groupings = new List<IQueryGrouping>();
                // In mirror mode, only the children of the top grouping whose key equals this
                // group's mirror key are used. If no key matches, groupings stays empty and the
                // group gets no points.
                if (mirrorDetailDefinition != null && group is ICartesianMirrorGroupDataModel)
                {
                    foreach (var mirrorGrouping in queryGroupings.groups)
                    {
                        if (_DataValueTypeEqualityComparer._dataValueTypeEqualityComparer._equalsWith(mirrorGrouping.key, (group as ICartesianMirrorGroupDataModel)._mirrorDimension()._key()))
                        {
                            groupings = mirrorGrouping._getChildren();
                            break;
                        }
                    }
                }
                else
                {
                    groupings = queryGroupings.groups;
                }
                var pointsMap = new _Map<DataValueType, List<ICartesianPointDataModel>>();
                // With a detail definition, each second-level grouping gives the detail value for
                // all points below it.
                if (detailDefinitions.Count > 0)
                {
                    var detailDefinition = detailDefinitions.get(0);
                    foreach (var grouping in groupings)
                    {
                        var detailValue = new _DetailValue(detailDefinition, grouping.key);
                        this._buildPointsByGrouping(group, detailValue, grouping._getChildren(), categoryDataFieldDefinitions, xDimension, yDimension, cachedXDimensionValues, cachedYDimensionValues, pointsMap);
                    }
                }
                else
                {
                    // Without a detail level, the category groupings are walked directly and the
                    // points carry no detail value.
                    this._buildPointsByGrouping(group, null, groupings, categoryDataFieldDefinitions, xDimension, yDimension, cachedXDimensionValues, cachedYDimensionValues, pointsMap);
                }
                // Walks the category tree depth-first and skips inner nodes. Each leaf's key hash
                // must equal the hash made from the point's x value, or that bucket is never
                // emitted.
                _TreeNodeUtility._traverseDFS(_categoryModels, (dimensionValueGroup, i) =>
                {
                    if (dimensionValueGroup._getChildren().Count > 0)
                    {
                        return;
                    }
                    var points1 = pointsMap._get(this._generateHashKey(dimensionValueGroup._getKeys(), dimensionValueGroup.key));
                    if (points1 != null)
                    {
                        foreach (var point in points1)
                        {
                            // Each point goes into both the plot-wide list and the group's own
                            // list.
                            points.push(new[] { point });
                            group._points().push(new[] { point });
                        }
                    }
                }, 0);
            }
            return points;
        }
        /// <summary>
        /// One-level grouping of the mirror field under its sort definition; only the top-level
        /// groupings are returned.
        /// </summary>
        private List<IQueryGrouping> _buildQueryGroupingsForMirrorValue(IDataSource dataSource, ISingleDataFieldDetailEncodingDefinition detailEncodingDefinition)
        {
            var query = _BuildInQueryBuilderCollection._defaultBuildInQueryBuilders()._dataSourceQuery(dataSource, null, this._definition()._pluginCollection);
            var queryGroupByOptions = new List<QueryGroupByOption>();
            queryGroupByOptions.push(new QueryGroupByOption(new _GroupingDefinition(detailEncodingDefinition._dataFieldDefinition, detailEncodingDefinition._sortDefinition, null, null), null));
            return query.groupBy(queryGroupByOptions).query().groups;
        }
        /// <summary>
        /// Collects at most one key per category field while walking up from the leaf, so mirror
        /// and detail levels above are left out. The keys are then reversed so the outermost comes
        /// first. A leaf k2 under parent k1, under a detail node d, gives keys [k1, k2] with raw
        /// value k2.
        /// </summary>
        private IDimensionValue _createXDimensionValue(IQueryGrouping queryGrouping, List<IDataFieldDefinition> dataFieldDefinitions, IDimension xDimension, _Map<DataValueType, IDimensionValue> cachedXDimensionValues)
        {
            var i = dataFieldDefinitions.Count - 1;
            var keys = new List<DataValueType>();
            var node = queryGrouping;
            while (node != null && i >= 0)
            {
                keys.push(node.key);
                node = node._getParent();
                i--;
            }

            keys = keys.reverse();

            var rawValue = queryGrouping.key;
            // A cache hit returns the dimension's own shared value. A miss creates a new value
            // that is not added to any dimension.
            var dimensionValue = cachedXDimensionValues._get(this._generateHashKey(keys, rawValue));
            if (dimensionValue == null)
            {
                dimensionValue = new _DimensionValue(rawValue, keys, null);
            }

            return dimensionValue;
        }
        /// <summary>
        /// Reads the value columns from a leaf item under the same aliases _createPoints used. That
        /// is one value for an aggregate definition, two (lower then upper) for a range definition,
        /// and none for any other definition.
        /// </summary>
        protected virtual List<IDimensionValue> _getYDimensionValues(IQueryGrouping node, IValueEncodingDefinition yValueDefinition, IDimension yDimension, _Map<DataValueType, IDimensionValue> cachedYDimensionValues)
        {
            var yDataRawValues = new List<DataValueType>();
            if (yValueDefinition is IAggregateValueEncodingDefinition)
            {
                var aggregateValueDefinition = yValueDefinition as IAggregateValueEncodingDefinition;
                var yDataFieldDefinition = aggregateValueDefinition._getDataFieldDefinition();
                var aggregate = aggregateValueDefinition._getAggregate();
                if (!aggregate.HasValue)
                {
                    aggregate = Aggregate.none;
                }
                var yAlias = aggregate.Value + "_" + yDataFieldDefinition._dataField._name;
                yDataRawValues.push(node.item._get(yAlias));
            }
            else if (yValueDefinition is IRangeValueEncodingDefinition)
            {
                var rangeValueDefinition = yValueDefinition as IRangeValueEncodingDefinition;
                var lowerFieldDefinition = rangeValueDefinition._lowerFieldDefinition;
                var upperFieldDefinition = rangeValueDefinition._upperFieldDefinition;
                var aggregate1 = Aggregate.min;
                var alias1 = aggregate1 + "_" + lowerFieldDefinition._dataField._name;
                var aggregate2 = Aggregate.max;
                var alias2 = aggregate2 + "_" + upperFieldDefinition._dataField._name;
                yDataRawValues.push(node.item._get(alias1));
                yDataRawValues.push(node.item._get(alias2));
            }

            var yDimensionValues = new List<IDimensionValue>();
            foreach (var yDataRawValue in yDataRawValues)
            {
                // A cache miss wraps the raw value in a new dimension value with no keys.
                var yDimensionValue = cachedYDimensionValues._get(yDataRawValue);
                if (yDimensionValue == null)
                {
                    yDimensionValue = new _DimensionValue(yDataRawValue, null, null);
                }
                yDimensionValues.push(yDimensionValue);
            }
            // On a Manual y scale, each value is swapped for the dimension's values with equal raw
            // value. A value with no match is dropped, and a value with several matches yields
            // each of them.
            if (yDimension._getDefinition()._getDefaultScaleType() == global::GrapeCity.DataVisualization.Options.ValueScaleType.Manual)
            {
                var new_yDimensionValues = new List<IDimensionValue>();
                foreach (var yDimensionValue in yDimensionValues)
                {
                    foreach (var yDimensionValue1 in yDimension._dimensionValues())
                    {
                        if (_DataValueTypeEqualityComparer._dataValueTypeEqualityComparer._equalsWith(yDimensionValue.rawValue, yDimensionValue1.rawValue))
                        {
                            new_yDimensionValues.push(new[] { yDimensionValue1 });
                        }
                    }
                }
                yDimensionValues = new_yDimensionValues;
            }
            return yDimensionValues;
        }
        /// <summary>
        /// Only leaf groupings become points; a null point from _createPoint is skipped. pointsMap
        /// is shared across all calls for one group, so points for the same category under
        /// different detail values collect in one bucket.
        /// </summary>
        protected void _buildPointsByGrouping(ICartesianGroupDataModel group, IDetailValue detailValue, List<IQueryGrouping> groupings, List<IDataFieldDefinition> categoryDataFieldDefinitions, IDimension xDimension, IDimension yDimension, _Map<DataValueType, IDimensionValue> cachedXDimensionValues, _Map<DataValueType, IDimensionValue> cachedYDimensionValues, _Map<DataValueType, List<ICartesianPointDataModel>> pointsMap)
        {
            _TreeNodeUtility._traverseDFS(groupings, (queryGrouping, i) =>
            {
                if (queryGrouping._getChildren().Count > 0)
                {
                    return;
                }
                var xDimensionValue = this._createXDimensionValue(queryGrouping, categoryDataFieldDefinitions, xDimension, cachedXDimensionValues);
                var yDimensionValues = this._getYDimensionValues(queryGrouping, group._yValueDefinition(), yDimension, cachedYDimensionValues);
                var point = this._createPoint(group, queryGrouping._dataSlices, xDimensionValue, yDimensionValues, detailValue, queryGrouping.item);
                if (point != null)
                {
                    // The bucket key uses the same hash as the category tree lookup in
                    // _createPoints, so both must be built from the same keys and raw value.
                    var hashKey = _generateHashKey(xDimensionValue._keys, xDimensionValue.rawValue);
                    var hashKeyPoints = pointsMap._get(hashKey);
                    if (hashKeyPoints == null)
                    {
                        hashKeyPoints = new List<ICartesianPointDataModel>();
                        pointsMap._set(hashKey, hashKeyPoints);
                    }
                    hashKeyPoints.push(new[] { point });
                }
            }, 0);
        }
    }
}
