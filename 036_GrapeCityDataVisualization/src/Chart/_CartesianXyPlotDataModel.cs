/*
 * Builds the data model for an x–y Cartesian plot from a data source and a plot definition. It
 * creates one group per value encoding, each with its own x and y dimensions. It then creates the
 * series inside each group, either one per key of a detail field or a single series. Finally it
 * turns the rows of a per-group query into point models, each attached to its group, to its series
 * and to a flat list of all points. The order in `_initialize` matters, because point creation
 * looks up series that must already exist.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class _CartesianXyPlotDataModel : _CartesianPlotDataModel
    {
        public _CartesianXyPlotDataModel(IDataSource dataSource, ICartesianPlotDefinition definition) : base(dataSource, definition)
        {
        }

        /// <summary>
        /// Produces one group per value definition, in definition order. The x encoding passed on
        /// is null whenever the value definition is not x–y styled (see
        /// `_getXFieldEncodingDefinition`). All groups share the inherited `_dataSlices`.
        /// </summary>
        protected List<ICartesianGroupDataModel> _createGroups()
        {
            List<ICartesianGroupDataModel> groups = new List<ICartesianGroupDataModel>();
            foreach (IValueEncodingDefinition valueDefinition in _cartesianPlotDefinition()._valueDefinitions())
            {
                IXFieldEncodingDefinition xyDefinition = _getXFieldEncodingDefinition(valueDefinition);
                IDimension xDimension = _createXDimension(xyDefinition, _dataSource);
                IDimension yDimension = _createYDimension(valueDefinition, _dataSource);
                groups.push(_createGroup(xDimension, yDimension, xyDefinition, valueDefinition, _dataSlices));
            }

            return groups;
        }

        /// <summary>
        /// Series are created before points because `_createPoints` finds each row's series by
        /// detail key, or falls back to the group's first series. The flat series list is built
        /// last, from each group's series after `_excludeNullsFilterSeriesList` has run on it.
        /// </summary>
        public override void _initialize()
        {
            List<ICartesianGroupDataModel> _groups = _createGroups();
            _createGroupSeriesList(_groups);
            ___groups = _groups;
            ___points = _createPoints(_groups);
            ___seriesList = new List<ICartesianSeriesDataModel>();
            foreach (ICartesianGroupDataModel group in _groups)
            {
                _excludeNullsFilterSeriesList(group._seriesList());
                ___seriesList.push(group._filteredSeriesList().toArray());
            }
        }

        /// <summary>
        /// Picks the first detail definition whose group is not `_xyValue`, or returns null when
        /// there is none. For example, with [A (xyValue), B, C] it returns B.
        /// </summary>
        protected ISingleDataFieldDetailEncodingDefinition _getDetailDefinition()
        {
            List<ISingleDataFieldDetailEncodingDefinition> detailDefinitions =
                _cartesianPlotDefinition()._detailDefinitions().filter(a => a._group != global::GrapeCity.DataVisualization.Options.Group._xyValue);
            if (detailDefinitions.Count <= 0)
            {
                return null;
            }

            return detailDefinitions.get(0);
        }

        /// <summary>
        /// With a detail field, the whole data source is grouped by that field and the grouping
        /// tree is walked depth first. Each node visited adds one series, keyed by the node's key
        /// and holding the node's data slices, to every group. For example, 3 keys and 2 groups
        /// give 6 series, 3 in each group. Without a detail field, each group gets a single series
        /// over its own slices, which is added only if it is not null.
        /// </summary>
        protected void _createGroupSeriesList(List<ICartesianGroupDataModel> groups)
        {
            ISingleDataFieldDetailEncodingDefinition detailDefinition = _getDetailDefinition();
            if (detailDefinition != null)
            {
                IQuery query = _BuildInQueryBuilderCollection._defaultBuildInQueryBuilders()._dataSourceQuery(_dataSource,
                    null, _definition()._pluginCollection);
                List<QueryGroupByOption> queryGroupByOptions = new List<QueryGroupByOption>();
                queryGroupByOptions.push(new QueryGroupByOption(new _GroupingDefinition(detailDefinition._dataFieldDefinition,
                    detailDefinition._sortDefinition, null, default(DateMode?)), null));
                _TreeNodeUtility._traverseDFS<IQueryGrouping>(query.groupBy(queryGroupByOptions).query().groups, (g, index) =>
                {
                    foreach (ICartesianGroupDataModel group in groups)
                    {
                        ICartesianSeriesDataModel groupSeries = _createSeries(group, new _DetailValue(detailDefinition, g.key), g._dataSlices);
                        group._seriesList().push(groupSeries);
                    }
                }, 0);
                // Returning here stops the single-series path below from also adding a series when
                // detail series were created.
                return;
            }

            foreach (ICartesianGroupDataModel group in groups)
            {
                ICartesianSeriesDataModel series = _createSeries(group, null, group._dataSlices);
                if (series != null)
                {
                    group._seriesList().push(series);
                }
            }
        }

        /// <summary>
        /// For each group, runs one query that selects the x, y and optional detail fields and adds
        /// aggregates. Each returned row that has data slices becomes an `_XyValuePointDataModel`.
        /// </summary>
        protected virtual List<ICartesianPointDataModel> _createPoints(List<ICartesianGroupDataModel> groups)
        {
            ISingleDataFieldDetailEncodingDefinition detailDefinition = _getDetailDefinition();
            List<ICartesianPointDataModel> points = new List<ICartesianPointDataModel>();

            foreach (ICartesianGroupDataModel group in groups)
            {
                // Maps detail keys to series so that each row can be routed to the series created
                // for its detail value. Series without a detail value are left out of this map.
                _Map<DataValueType, ICartesianSeriesDataModel> detailValueToCartesianSeriesDataModelMap =
                    new _Map<DataValueType, ICartesianSeriesDataModel>();
                foreach (ICartesianSeriesDataModel series in group._seriesList())
                {
                    if (series._detailValue() != null)
                    {
                        detailValueToCartesianSeriesDataModelMap._set(series._detailValue()._key(), series);
                    }
                }

                _Map<DataValueType, IDimensionValue> xDimensionValueMap = new _Map<DataValueType, IDimensionValue>();
                // Raw values are mapped to existing dimension values only for ordinal scales. For
                // any other scale the map stays empty, so every point below gets a new
                // `_DimensionValue` built from its raw value.
                if (group._x()._getDefinition()._getDefaultScaleType() == global::GrapeCity.DataVisualization.Options.ValueScaleType.Ordinal)
                {
                    foreach (IDimensionValue dimensionValue in group._x()._dimensionValues())
                    {
                        xDimensionValueMap._set(dimensionValue.rawValue, dimensionValue);
                    }
                }

                _Map<DataValueType, IDimensionValue> yDimensionValueMap = new _Map<DataValueType, IDimensionValue>();
                if (group._y()._getDefinition()._getDefaultScaleType() == global::GrapeCity.DataVisualization.Options.ValueScaleType.Ordinal)
                {
                    foreach (IDimensionValue dimensionValue in group._y()._dimensionValues())
                    {
                        yDimensionValueMap._set(dimensionValue.rawValue, dimensionValue);
                    }
                }

                // If either encoding is not the expected x–y type it becomes null, the query block
                // at the `if` below is skipped, and the group gets no points.
                IXFieldEncodingDefinition xEncodingDefinition =
                    group._xEncodingDefinition() is IXFieldEncodingDefinition
                        ? (IXFieldEncodingDefinition)group._xEncodingDefinition()
                        : null;
                IXyValueEncodingDefinition yEncodingDefinition =
                    group._yValueDefinition() is IXyValueEncodingDefinition
                        ? (IXyValueEncodingDefinition)group._yValueDefinition()
                        : null;
                List<QueryFilterOption> queryFilterOptions = new List<QueryFilterOption>();
                List<QuerySelectOption> querySelectOptions = new List<QuerySelectOption>();
                List<QueryAggregateOption> queryAggregateOptions = new List<QueryAggregateOption>();

                // A new query is built from the data source for every group, so filters and
                // selections from one group do not carry into the next.
                IQuery query =
                    _BuildInQueryBuilderCollection._defaultBuildInQueryBuilders()._dataSourceQuery(_dataSource,
                        null, _definition()._pluginCollection);

                if (xEncodingDefinition != null && yEncodingDefinition != null)
                {
                    querySelectOptions.push(
                        new QuerySelectOption(xEncodingDefinition._getXDataFieldDefinition()));
                    querySelectOptions.push(
                        new QuerySelectOption(yEncodingDefinition._getDataFieldDefinition()));
                    if (detailDefinition != null)
                    {
                        querySelectOptions.push(new QuerySelectOption(detailDefinition._dataFieldDefinition));
                    }

                    // When nulls are to be excluded, a filter option over that field using
                    // `_FilterDefinition._valueFilter` is added; the y field is handled the same
                    // way just below.
                    if (xEncodingDefinition._excludeNulls)
                    {
                        queryFilterOptions.push(new QueryFilterOption(
                            new List<IDataFieldDefinition>()
                                {xEncodingDefinition._getXDataFieldDefinition()},
                            _FilterDefinition._valueFilter));
                    }

                    if (yEncodingDefinition._excludeNulls)
                    {
                        queryFilterOptions.push(new QueryFilterOption(
                            new List<IDataFieldDefinition>() {yEncodingDefinition._getDataFieldDefinition()},
                            _FilterDefinition._valueFilter));
                    }

                    // The y field is added with `Aggregate.none` under an alias built from the
                    // enum name and the field name. For a field named `Sales`, the alias is
                    // `none_Sales`.
                    queryAggregateOptions.push(new QueryAggregateOption(yEncodingDefinition._getDataFieldDefinition(),
                        Aggregate.none,
                        Aggregate.none.ToString() + "_" + yEncodingDefinition._getDataFieldDefinition()._dataField._name));

                    // Legend, text and tooltip aggregates are appended so that each query item
                    // also carries those values for the point built from it.
                    queryAggregateOptions.push(_buildLegendQueryAggregateOptions().toArray());
                    queryAggregateOptions.push(_buildTextQueryAggregateOptions().toArray());
                    queryAggregateOptions.push(_buildTooltipQueryAggregateOptions().toArray());
                    foreach (IQueryItem queryItem in query.filter(queryFilterOptions).select(querySelectOptions)
                        .aggregate(queryAggregateOptions).query().items)
                    {
                        // Rows with no data slices are skipped and produce no point.
                        if (queryItem._dataSlices._length > 0)
                        {
                            DataValueType xRawValue = queryItem.item._get(xEncodingDefinition
                                ._getXDataFieldDefinition()._dataField._name);
                            // When the lookup finds nothing, because the scale is not ordinal or
                            // the value is new, a dimension value is created from the raw value
                            // alone.
                            IDimensionValue xDimensionValue = xDimensionValueMap._get(xRawValue);
                            if (xDimensionValue == null)
                            {
                                xDimensionValue = new _DimensionValue(xRawValue, null, null);
                            }

                            List<IDimensionValue> yDimensionValues = new List<IDimensionValue>();
                            DataValueType yRawValue = queryItem.item._get(yEncodingDefinition
                                ._getDataFieldDefinition()._dataField._name);
                            IDimensionValue yDimensionValue = yDimensionValueMap._get(yRawValue);
                            if (yDimensionValue == null)
                            {
                                yDimensionValue = new _DimensionValue(yRawValue, null, null);
                            }

                            yDimensionValues.push(yDimensionValue);
                            IDetailValue detailValue = null;
                            // The group's first series is the default. With a detail field it is
                            // replaced by the series found for the row's detail key, which is null
                            // when no series has that key.
                            ICartesianSeriesDataModel series = group._seriesList().get(0);
                            if (detailDefinition != null)
                            {
                                detailValue = new _DetailValue(detailDefinition,
                                    queryItem.item._get(detailDefinition._dataFieldDefinition._dataField._name));
                                series = detailValueToCartesianSeriesDataModelMap._get(detailValue._key());
                            }

                            _XyValuePointDataModel pointDataModel = new _XyValuePointDataModel(this, group,
                                queryItem._dataSlices, xDimensionValue, yDimensionValues, detailValue, queryItem.item);
                            // A point whose series is null is still kept in both point lists
                            // below, but it is not attached to any series.
                            if (series != null)
                            {
                                pointDataModel._setSeries(series);
                                series.points().push(pointDataModel);
                            }

                            // Each point is added both to the plot-wide list that is returned and
                            // to its group's own point list.
                            points.push(pointDataModel);
                            group._points().push(pointDataModel);
                        }
                    }
                }
            }

            return points;
        }

        /// <summary>
        /// Only x–y styled value definitions carry an x field encoding; for any other kind this
        /// returns null, and callers receive that null unchanged.
        /// </summary>
        protected IXFieldEncodingDefinition _getXFieldEncodingDefinition(IValueEncodingDefinition valueDefinition)
        {
            if (valueDefinition is IXyStyleValueEncodingDefinition)
            {
                return ((IXyStyleValueEncodingDefinition)valueDefinition)._getXFieldEncodingDefinition();
            }

            return null;
        }
    }
}
