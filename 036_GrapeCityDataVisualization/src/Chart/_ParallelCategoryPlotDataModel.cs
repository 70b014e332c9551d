/*
 * Builds the data for a parallel plot whose axis holds ordered categories. A first query collects
 * the distinct category values, and a second query groups and aggregates the data to turn each
 * group into a point. When exactly one detail definition exists, the groups nest detail then
 * category, and each detail key becomes its own series. Otherwise all points go into a single
 * series. Points are matched to categories by key, sorted by category index, and empty series are
 * dropped. _initialize fills _categoryValues first, because the point matching reads that array.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// 平行坐标类型的数据模型
    /// </summary>
    public class _ParallelCategoryPlotDataModel : _BaseParallelPlotDataModel<IAggregateValueEncodingDefinition>
    {
        /// <summary>
        /// Category encoding. Both queries take the category field, its sort, its slice sort and
        /// its null exclusion from it.
        /// </summary>
        private readonly IParallelCategoryEncodingDefinition btm;

        /// <summary>
        /// 构造函数
        /// </summary>
        public _ParallelCategoryPlotDataModel(IDataSource dataSource, IParallelPlotDefinition definition, IAggregateValueEncodingDefinition valueDefinition
            , IParallelCategoryEncodingDefinition categoryEncodingDefinition) : base(dataSource, definition, valueDefinition)
        {
            this.btm = categoryEncodingDefinition;
        }

        /// <summary>
        /// 构造
        /// </summary>
        public override void _initialize()
        {
            //先创建category数组,创建的数据结构本身就是有序分类的
            var dataSource = this._dataSource;
            // Category values must exist before the grouping query runs, because every group key
            // is matched against this array and each value's index is its position in traversal
            // order.
            this._categoryValues = this._createCategoryValues(dataSource, this._valueDefinition).toArray();

            List<QueryOrderByOption> orderByOptions = new List<QueryOrderByOption>();
            // Slices are ordered by the category encoding's slice sort on the category field.
            orderByOptions.push(new QueryOrderByOption(this.btm._dataSliceSortDefinition, this.btm._getDataFieldDefinition()));

            //根据分类category创建detail
            List<QueryGroupByOption> groupByOptions = new List<QueryGroupByOption>();
            ISingleDataFieldDetailEncodingDefinition detailDefinition = null;
            var excludeNulls = this.btm._excludeNulls;
            var filterDefinition = excludeNulls ? _FilterDefinition._categoryFilter : null;
            var detail_ = (this._definition() as IParallelPlotDefinition)._getDetailDefinitions();
            // Only a single non-null detail definition adds an outer grouping level. Zero or
            // several detail definitions fall through to the single-series branch below.
            if (detail_.Length == 1 && detail_[0] != null)
            {
                detailDefinition = detail_[0];
                groupByOptions.push(new QueryGroupByOption(new _GroupingDefinition(detailDefinition._dataFieldDefinition, detailDefinition._sortDefinition, null, null), null));
            }
            var detailscategory = detailDefinition;

            // The category grouping is pushed after the detail grouping, so it is the inner level.
            // When the category excludes nulls, the category filter drops null keys here.
            groupByOptions.push(new QueryGroupByOption(new _GroupingDefinition(this.btm._getDataFieldDefinition(), this.btm._sortDefinition, filterDefinition, null), null));
            var filterOptions = new List<QueryFilterOption>();
            // Rows with a null value are filtered out before grouping only when the value encoding
            // excludes nulls.
            if (this._valueDefinition._excludeNulls)
            {
                var dataFieldDefintion = this._valueDefinition._getDataFieldDefinition();
                filterOptions.push(new QueryFilterOption(new List<IDataFieldDefinition> { dataFieldDefintion }, _FilterDefinition._valueFilter));
            }
            var aggregateOptions = new List<QueryAggregateOption>();
            var dataField = this._valueDefinition._getDataFieldDefinition();
            var seriesAggregate = this._valueDefinition._getAggregate();
            // A missing aggregate falls back to Aggregate.@default. The name built from the
            // aggregate and the field name is later used as the key to read the value out of each
            // group's item map.
            if (!seriesAggregate.HasValue) seriesAggregate = Aggregate.@default;
            var categoryValueAggregateName = _AggregateUtility._aggregateNameForValue(seriesAggregate.Value, dataField._dataField._name);

            //aggregate值
            aggregateOptions.push(new QueryAggregateOption(dataField, seriesAggregate.Value, categoryValueAggregateName));
            // Legend, text and tooltip aggregates are added to the same query, so each group item
            // carries them into its point.
            aggregateOptions.push(this._buildLegendQueryAggregateOptions().toArray());
            aggregateOptions.push(this._buildTextQueryAggregateOptions().toArray());
            aggregateOptions.push(this._buildTooltipQueryAggregateOptions().toArray());

            var grouping = _BuildInQueryBuilderCollection._defaultBuildInQueryBuilders()._dataSourceQuery(dataSource, null, this._definition()._pluginCollection)
                .filter(filterOptions).orderBy(orderByOptions).groupBy(groupByOptions).aggregate(aggregateOptions).query().groups;
            var seriesList = new List<IParallelSeriesDataModel>();
            if (detailscategory != null)
            {
                // The first argument is the result returned for the parent group. At the top level
                // it is null, so the group is a detail group and a series is created for its key.
                // That series is returned so that its child category groups receive it and push
                // points into it.
                _TreeNodeGroupingTraverseCallback<IParallelSeriesDataModel, IQueryGrouping> fn = (a, grp, index) =>
                {
                    if (a == null)
                    {
                        a = this._createSeries(grp._dataSlices, this._valueDefinition, new _DetailValue(detailscategory, grp.key));
                        seriesList.push(a);
                        return a;
                    }

                    var values = this._categoryValues;
                    for (var i = 0; i < values.Length; i++)
                    {
                        var v = values[i];//取出category
                        // A group whose key equals no category value yields no point. The loop
                        // stops at the first match, so each group adds at most one point.
                        if (_DataValueTypeEqualityComparer._dataValueTypeEqualityComparer._equalsWith(v._getValue(), grp.key))
                        {
                            // The y value is the main aggregate, read by the name computed above.
                            var yAxis = grp.item._get(categoryValueAggregateName);
                            var point = this._createPoint(grp._dataSlices, a, v, new _DimensionValue(yAxis, null, null), grp.item);
                            a._getParallelPoints().push(point);
                            break;
                        }
                    }
                    return null;
                };


                _TreeNodeUtility._traverseGrouping<IParallelSeriesDataModel, IQueryGrouping>(grouping, null, 0, new _TreeNodeGroupingTraverseCallback<IParallelSeriesDataModel, IQueryGrouping>(fn));
            }
            else
            {
                // Without a detail level there is one series over all data slices, with no detail
                // value, and every category group adds its point to it.
                var series = this._createSeries(this._dataSlices, this._valueDefinition, null);
                seriesList.push(series);
                _TreeNodeUtility._traverseDFS<IQueryGrouping>(grouping, (grp, index) =>
                {
                    var values = this._categoryValues;
                    for (var i = 0; i < values.Length; i++)
                    {
                        var v = values[i];//取出category
                        if (_DataValueTypeEqualityComparer._dataValueTypeEqualityComparer._equalsWith(v._getValue(), grp.key))
                        {
                            var yAxis = grp.item._get(categoryValueAggregateName);
                            var point = this._createPoint(grp._dataSlices, series, v, new _DimensionValue(yAxis, null, null), grp.item);
                            series._getParallelPoints().push(point);
                            break;
                        }
                    }
                }, 0);
            }

            foreach (var series in seriesList)
            {
                // Sorting by category index puts points in axis order whatever order the groups
                // arrived in. For example, points with indices 2, 0, 1 end up in the order 0, 1,
                // 2.
                series._getParallelPoints().sort((a, b) => { return a._getCategoryValue()._getIndex() - b._getCategoryValue()._getIndex(); });
            }

            // A series with no points is removed. When the detail excludes nulls, a series that
            // reports _isNulls() is removed as well.
            this._seriesList = seriesList.filter((IParallelSeriesDataModel a) =>
            {
                if (a._getParallelPoints().Count > 0)
                {
                    if (detailscategory != null && detailscategory._excludeNulls)
                        return a._isNulls() == false;
                    return true;
                }
                return false;
            }).toArray();
        }

        /// <summary>
        /// 构造类型的分类值
        /// </summary>
        protected List<IParallelCategoryValueModel> _createCategoryValues(IDataSource dataSource, IAggregateValueEncodingDefinition valueDefinition)
        {
            // Groups by the category field alone, using the same sort and null filter as
            // _initialize, with no aggregates.
            var categoryDefinition = this.btm;//取到分类轴的每个分类
            var excludeNulls = categoryDefinition._excludeNulls;
            var filterDefinition = excludeNulls ? _FilterDefinition._categoryFilter : null;
            var dataField = categoryDefinition._getDataFieldDefinition();
            var orderByOptions = new List<QueryOrderByOption>();
            orderByOptions.push(new QueryOrderByOption(categoryDefinition._dataSliceSortDefinition, dataField));
            var groupByOptions = new List<QueryGroupByOption>();
            groupByOptions.push(new QueryGroupByOption(new _GroupingDefinition(dataField, categoryDefinition._sortDefinition, filterDefinition, null), null));
            var grouping = _BuildInQueryBuilderCollection._defaultBuildInQueryBuilders()._dataSourceQuery(dataSource, null, this._definition()._pluginCollection)
                .orderBy(orderByOptions).groupBy(groupByOptions).query().groups;
            var labelValue = _BuildInStringFormatBuilderCollection._defaultBuildInstringFormatBuilders()._stringFormating(null, this._definition()._pluginCollection);
            var categoryValuesList = new List<IParallelCategoryValueModel>();
            _TreeNodeUtility._traverseDFS<IQueryGrouping>(grouping, (grp, index) =>
            {
                var key = grp.key;
                // The label comes from the plugin string-format builder using the field's format.
                // Without a builder it falls back to key.toString(), or null for a null key.
                var label = labelValue != null ? labelValue.format(dataField._format, key, null) : (key != null ? key.toString() : null);
                // The index is the list count at push time, so the values get 0, 1, 2 and so on in
                // traversal order. The data field stored is the value definition's field, not the
                // category's.
                categoryValuesList.push(new _ParallelCategoryValueModel(key, label, valueDefinition._getDataFieldDefinition(), categoryValuesList.Count));
            }, 0);
            return categoryValuesList;
        }

        /// <summary>
        /// 构造点
        /// </summary>
        protected IParallelPointDataModel _createPoint(IDataSlices dataSlices, IParallelSeriesDataModel series, IParallelCategoryValueModel categoryValue
            , IDimensionValue yValue, _Map<string, DataValueType> aggregateValues)
        {
            return new _ParallelPointDataModel(series, dataSlices, categoryValue, yValue, aggregateValues);
        }

        /// <summary>
        /// 构造Series
        /// </summary>
        protected IParallelSeriesDataModel _createSeries(IDataSlices dataSlices, IAggregateValueEncodingDefinition valueDefinition, IDetailValue detailValue)
        {//创建这条线Series,但不传数据
            // The series starts with no points. _initialize pushes the points into it after
            // matching groups to categories.
            return new _ParallelCategorySeriesDataModel(this, dataSlices, valueDefinition, detailValue);
        }
    }
}
