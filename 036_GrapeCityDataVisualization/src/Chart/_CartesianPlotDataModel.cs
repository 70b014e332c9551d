/*
 * Base model for cartesian plots that keeps lists of groups, series and points, starts them empty
 * and lets derived models fill them. It flattens points across groups and series, and it computes
 * sums of absolute point values per group, per detail value and per x category. Each of these sums
 * is cached in a dictionary on first request and reused afterwards. It also builds ordinal
 * dimension values by running a grouped query on the data source, turns grouping trees into
 * dimension values, marks series as filtered when they have no points or only nulls, and picks the
 * point model type from the group's y encoding definition.
 */
using System;
using System.Collections.Generic;
using GrapeCity.DataVisualization.TypeScript;
using GrapeCity.DataVisualization.Options;
namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// Abstract, so a derived model supplies the plot-specific building and fills the protected
    /// lists through the factory and dimension helpers below.
    /// </summary>
    public abstract class _CartesianPlotDataModel : _PlotDataModel, ICartesianPlotDataModel
    {
        /// <summary>
        /// Groups in the order they were added; the list index of a group is the key used by all
        /// three total caches.
        /// </summary>
        protected List<ICartesianGroupDataModel> ___groups;
        protected List<ICartesianSeriesDataModel> ___seriesList;
        /// <summary>
        /// Initialized empty here; _points() does not read this list but walks groups and series
        /// instead.
        /// </summary>
        protected List<ICartesianPointDataModel> ___points;
        /// <summary>
        /// Keyed by group index; the value is the sum of absolute point values in that group, and a
        /// missing entry means it has not been computed yet.
        /// </summary>
        private readonly Dictionary<double, double?> _groupTotals = new Dictionary<double, double?>();
        /// <summary>
        /// Outer key is the group index and inner key is the series index found for a detail value;
        /// values are sums of absolute point values.
        /// </summary>
        private readonly Dictionary<double, Dictionary<double, double?>> _detailTotals = new Dictionary<double, Dictionary<double, double?>>();
        /// <summary>
        /// Outer key is the group index and inner key is the index of the x value within that
        /// group's x dimension values.
        /// </summary>
        private readonly Dictionary<double, Dictionary<double, double?>> _categoryTotals = new Dictionary<double, Dictionary<double, double?>>();
        public _CartesianPlotDataModel(IDataSource dataSource, ICartesianPlotDefinition definition) : base(dataSource, definition)
        {
            ___groups = new List<ICartesianGroupDataModel>();
            ___seriesList = new List<ICartesianSeriesDataModel>();
            ___points = new List<ICartesianPointDataModel>();
        }
        public ICartesianPlotDefinition _cartesianPlotDefinition()
        {
            // The `as` cast gives null when the stored definition is not a cartesian one.
            return _definition() as ICartesianPlotDefinition;
        }
        public override List<IPointDataModel> _points()
        {
            // Rebuilt on every call, so the total methods below walk a fresh flattened list
            // whenever they fill a cache entry.
            var list = new List<IPointDataModel>();
            foreach (var group in _groups())
            {
                foreach (var series in group._seriesList())
                {
                    foreach (var point in series.points())
                    {
                        // Null entries are skipped because _createPoint returns null when it
                        // cannot build a point.
                        if (point != null)
                        {
                            list.push(point);
                        }
                    }
                }
            }
            return list;
        }
        public List<ICartesianGroupDataModel> _groups() {
            return ___groups;
        }
        public List<ICartesianSeriesDataModel> _seriesList() {
            return ___seriesList;
        }
        /// <summary>
        /// Factory for derived models; the new group is handed this plot model.
        /// </summary>
        protected ICartesianGroupDataModel _createGroup(IDimension xDimension, IDimension yDimension, IEncodingDefinition xDefinition, IValueEncodingDefinition valueDefinition, IDataSlices dataSlices)
        {
            return new _CartesianGroupDataModel(this, xDimension, yDimension, xDefinition, valueDefinition, dataSlices);
        }
        protected ICartesianSeriesDataModel _createSeries(ICartesianGroupDataModel group, IDetailValue detailValue, IDataSlices dataSlices)
        {
            return new _CartesianSeriesDataModel(this, group, detailValue, dataSlices);
        }
        /// <summary>
        /// Example: a group holding points with values 3, -2 and 5 gives 3 + 2 + 5 = 10. That
        /// result is stored under the group's index, so later calls for any point in the same group
        /// return it without scanning again.
        /// </summary>
        public double _totalValue(ICartesianPointDataModel point)
        {
            // If the group is not in _groups(), indexOf gives -1, and the total is still computed
            // and cached under that key.
            var groupId = _groups().indexOf(point._group());
            if (_groupTotals.get(groupId) == null)
            {
                // The entry is seeded with 0 before the scan so that the additions below start
                // from a value; this also ends the null check for later calls.
                _groupTotals.set(groupId, 0);
                foreach (var obj in _points())
                {
                    var point1 = obj as ICartesianPointDataModel;
                    // Groups are compared with ==, so a point counts only if it holds the same
                    // group object as the given point.
                    if (point1._group() == point._group())
                    {
                        _groupTotals.set(groupId, _groupTotals.get(groupId) + GrapeCity.DataVisualization.TypeScript.Math.abs(point1._value()));
                    }
                }
            }
            return _groupTotals.get(groupId).Value;
        }
        public double _totalValueByDetailsValue(ICartesianPointDataModel point)
        {
            var detailValue = point._detailValue();
            var groupIndex = _groups().indexOf(point._group());
            if (_detailTotals.get(groupIndex) == null)
            {
                _detailTotals.set(groupIndex, new Dictionary<double, double?>());
            }

            var groupDetailsIndex = _detailTotals.get(groupIndex);
            // Stays 0 when the point has no detail value or when no series matches it. In those
            // cases the total is cached under series key 0 within the group.
            var seriesIndex = default(double);

            if (detailValue != null)
            {
                for (var index = 0; index < _seriesList().Count; index++)
                {
                    var series = _seriesList().get(index);
                    if (series._detailValue() != null)
                    {
                        // The first series whose detail value is equal under the shared comparer
                        // decides the key. For example, a match at position 2 in _seriesList()
                        // stores the total under key 2.
                        if (_DetailValueEqualityComparer._detailValueEqualityComparer._equalsWith(detailValue, series._detailValue()))
                        {
                            seriesIndex = index;
                            break;
                        }
                    }
                }
            }

            // The scan runs only on the first request for this group and series key and uses all
            // flattened points.
            if (groupDetailsIndex.get(seriesIndex) == null)
            {
                groupDetailsIndex.set(seriesIndex, 0);

                foreach (var obj in _points())
                {
                    var point1 = obj as ICartesianPointDataModel;
                    // A point is added when both detail values are set and equal under the
                    // comparer, or, in the branch below, when both are null. A point whose detail
                    // value is set while the given one is null adds nothing.
                    if (point1._detailValue() != null && detailValue != null)
                    {
                        if (_DetailValueEqualityComparer._detailValueEqualityComparer._equalsWith(point1._detailValue(), detailValue))
                        {
                            groupDetailsIndex.set(seriesIndex, groupDetailsIndex.get(seriesIndex) + GrapeCity.DataVisualization.TypeScript.Math.abs(point1._value()));
                        }
                    }
                    else if (point1._detailValue() == null && detailValue == null)
                    {
                        groupDetailsIndex.set(seriesIndex, groupDetailsIndex.get(seriesIndex) + GrapeCity.DataVisualization.TypeScript.Math.abs(point1._value()));
                    }
                }
            }
            return groupDetailsIndex.get(seriesIndex).Value;
        }
        public double _totalValueByCategoryValue(ICartesianPointDataModel point)
        {
            var groupIndex = _groups().indexOf(point._group());
            if (_categoryTotals.get(groupIndex) == null)
            {
                _categoryTotals.set(groupIndex, new Dictionary<double, double?>());
            }

            var groupXValueIndex = _categoryTotals.get(groupIndex);
            var xValueIndex = default(double);

            var xValue = point._xValue();
            // Points with the same x value share one cached total. For example, with x values A,
            // B, C in the group's dimension, a point at B is keyed by 1.
            xValueIndex = point._group()._x()._dimensionValues().indexOf(xValue);
            if (groupXValueIndex.get(xValueIndex) == null)
            {
                groupXValueIndex.set(xValueIndex, 0);

                foreach (var obj in _points())
                {
                    var point1 = obj as ICartesianPointDataModel;
                    // Counts points of the same group whose x value is the same one the given
                    // point holds, compared with ==. Example: points 4 and -6 at B in one group
                    // give 10.
                    if (point._group() == point1._group() && point1._xValue() == xValue)
                    {
                        groupXValueIndex.set(xValueIndex, groupXValueIndex.get(xValueIndex) + GrapeCity.DataVisualization.TypeScript.Math.abs(point1._value()));
                    }
                }
            }
            return groupXValueIndex.get(xValueIndex).Value;
        }
        /// <summary>
        /// Uses the first axis option of type X if one exists, otherwise null. The same option is
        /// used both to build the dimension and to fill its values.
        /// </summary>
        protected virtual IDimension _createXDimension(IEncodingDefinition encodingDefinition, IDataSource dataSource)
        {
            var dimensionBuilder = new _DimensionBuilder();
            var axisOptions = _definition()._axisOptions;
            var xAxisOptions = axisOptions.filter(a => a.type == global::GrapeCity.DataVisualization.Options.AxisType.X);
            var dimension = dimensionBuilder.build(encodingDefinition, xAxisOptions.Count > 0 ? xAxisOptions.get(0) : null);
            _createDimensionValue(encodingDefinition, dimension, dataSource, xAxisOptions.Count > 0 ? xAxisOptions.get(0) : null);
            return dimension;
        }
        /// <summary>
        /// Same steps as _createXDimension, but it takes the first Y axis option.
        /// </summary>
        protected virtual IDimension _createYDimension(IEncodingDefinition encodingDefinition, IDataSource dataSource)
        {
            var dimensionBuilder = new _DimensionBuilder();
            var axisOptions = _definition()._axisOptions;
            var yAxisOptions = axisOptions.filter(a => a.type == global::GrapeCity.DataVisualization.Options.AxisType.Y);
            var dimension = dimensionBuilder.build(encodingDefinition, yAxisOptions.Count > 0 ? yAxisOptions.get(0) : null);
            _createDimensionValue(encodingDefinition, dimension, dataSource, yAxisOptions.Count > 0 ? yAxisOptions.get(0) : null);
            return dimension;
        }
        /// <summary>
        /// Fills the dimension with values only for an ordinal scale; other scale types, and a null
        /// data source, leave it as the builder returned it.
        /// </summary>
        protected void _createDimensionValue(IEncodingDefinition encodingDefinition, IDimension dimension, IDataSource dataSource, IAxisOption axisOption)
        {
            if (dataSource == null)
            {
                return;
            }
            // An explicit scale type on the axis option wins; otherwise the builder's default for
            // the encoding definition is used.
            var scaleType = (axisOption != null && axisOption.scale != null && axisOption.scale.type != null) ?
                    axisOption.scale.type.Value : _DimensionBuilder._getDefaultScaleType(encodingDefinition);

            if (scaleType == ValueScaleType.ordinal)
            {
                var groupByOptions = new List<QueryGroupByOption>();
                var aggregateOptions = new List<QueryAggregateOption>();

                //category values(x-dimension)
                if (encodingDefinition is IAggregateValueEncodingDefinition)
                {
                    var aggregateValueEncodingDefinition = (encodingDefinition is IAggregateValueEncodingDefinition) ? encodingDefinition as IAggregateValueEncodingDefinition : null;
                    if (aggregateValueEncodingDefinition != null)
                    {
                        // When the definition excludes nulls, the grouping gets the value filter;
                        // otherwise it gets no filter.
                        var filterValues = aggregateValueEncodingDefinition._excludeNulls ? _FilterDefinition._valueFilter : null;
                        groupByOptions.push(new QueryGroupByOption(
                            new _GroupingDefinition(aggregateValueEncodingDefinition._getDataFieldDefinition(), aggregateValueEncodingDefinition._sortDefinition, filterValues),
                            null));
                    }
                }
                // These type checks are independent, so a definition that implements several of
                // the interfaces adds one grouping for each of them.
                var xyValueEncodingDefinition = (encodingDefinition is IXyValueEncodingDefinition) ? encodingDefinition as IXyValueEncodingDefinition : null;
                if (xyValueEncodingDefinition != null)
                {
                    var filterValues = xyValueEncodingDefinition._excludeNulls ? _FilterDefinition._valueFilter : null;
                    groupByOptions.push(new QueryGroupByOption(
                        new _GroupingDefinition(xyValueEncodingDefinition._getDataFieldDefinition(), xyValueEncodingDefinition._sortDefinition, filterValues),
                        null));
                }

                //x values
                var xFieldEncodingDefinition = (encodingDefinition is IXFieldEncodingDefinition) ? encodingDefinition as IXFieldEncodingDefinition : null;
                if (xFieldEncodingDefinition != null)
                {
                    var filterValues = xFieldEncodingDefinition._excludeNulls ? _FilterDefinition._valueFilter : null;
                    groupByOptions.push(new QueryGroupByOption(
                        new _GroupingDefinition(xFieldEncodingDefinition._getXDataFieldDefinition(), xFieldEncodingDefinition._sortDefinition, filterValues),
                        null));
                }

                // The text aggregate options are pushed as a single array entry and are computed
                // together with the groupings.
                aggregateOptions.push(_buildTextQueryAggregateOptions().toArray());

                // The query uses the default built-in query builders and the plot's plugin
                // collection; aggregate and groupBy are set before query() runs.
                var qr = _BuildInQueryBuilderCollection._defaultBuildInQueryBuilders()._dataSourceQuery(dataSource, null, _definition()._pluginCollection)
                    .aggregate(aggregateOptions).groupBy(groupByOptions).query();

                var dimensionValuesMap = new _Map<DataValueType, IDimensionValue>();

                foreach (var g in qr.groups)
                {
                    var dimensionValue = new _DimensionValue(g.key, new List<DataValueType>(), g.item);
                    // A group becomes a dimension value only if its hash key, built from its keys
                    // and raw value, is not already in the map.
                    if (!dimensionValuesMap._has(_generateHashKey(dimensionValue._keys, dimensionValue.rawValue)))
                    {
                        dimension._addValue(dimensionValue);
                        // Runs after the add, so it receives a 1-based position: the first value
                        // gets 1, the second gets 2.
                        dimensionValue._updatevalue(dimension._dimensionValues().Count);
                    }
                }
            }
        }
        /// <summary>
        /// Walks the grouping tree depth first and makes a dimension value only for leaf groups,
        /// those without children. Each value is attached to its leaf group and also returned, in
        /// traversal order.
        /// </summary>
        protected List<IDimensionValue> _buildDimensionValues(List<IDimensionValueGroup> groups)
        {
            var dimensionValues = new List<IDimensionValue>();

            _TreeNodeUtility._traverseDFS(groups, (group, i) =>
            {
                if (group._getChildren().Count == 0)
                {
                    var key = group.key;
                    var keys = group._getKeys();
                    var aggregateValues = group._aggregateValues;

                    var dimensionValue = new _DimensionValue(key, keys, aggregateValues);

                    group._dimensionValues().push(dimensionValue);
                    dimensionValues.push(dimensionValue);
                }
            }, 0);

            return dimensionValues;
        }
        /// <summary>
        /// Date keys are replaced by the string of their valueOf() result and other keys are used
        /// as they are. The parts are joined with no separator and then the raw value's text is
        /// added. For example, keys "a" and 1 with raw value "x" give "a1x".
        /// </summary>
        protected DataValueType _generateHashKey(List<DataValueType> keys, DataValueType rawValue)
        {
            var list = new List<DataValueType>();
            foreach (var key in keys)
            {
                if (key != null)
                {
                    if (key.Value is Date)
                    {
                        list.push(key.valueOf().ToString());
                    }
                    else
                    {
                        list.push(key);
                    }
                }
                else
                {
                    list.push(key);
                }
            }
            return list.join("") + (rawValue != null ? rawValue.toString() : "");
        }
        /// <summary>
        /// A series with no points is always marked filtered. A series with points is marked
        /// filtered, together with each of its points, only when it has a detail value, that
        /// value's definition excludes nulls, and _isNulls() reports true.
        /// </summary>
        protected void _excludeNullsFilterSeriesList(List<ICartesianSeriesDataModel> seriesList)
        {
            foreach (var series in seriesList)
            {
                var detailValue = series._detailValue();
                if (series._points().Count > 0)
                {
                    if (detailValue != null)
                    {
                        if (detailValue._definition()._excludeNulls)
                        {
                            if (series._isNulls())
                            {
                                series._filtered = true;
                                foreach (var point in series.points())
                                {
                                    point._filtered = true;
                                }
                            }
                        }
                    }
                }
                else
                {
                    series._filtered = true;
                }
            }
        }
        /// <summary>
        /// A point needs an x value and at least one y value; with an empty y list, no point is
        /// created.
        /// </summary>
        protected bool _canCreatePoint(IDimensionValue xValue, List<IDimensionValue> yValues)
        {
            if (xValue != null && yValues.Count > 0)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Returns null when the values are insufficient, when the group has no y definition, or
        /// when that definition matches none of the three interfaces.
        /// </summary>
        protected virtual ICartesianPointDataModel _createPoint(ICartesianGroupDataModel group, IDataSlices dataSlices, IDimensionValue xValue, List<IDimensionValue> yValues, IDetailValue detailValue, _Map<string, DataValueType> aggregateValues = null)
        {
            if (!_canCreatePoint(xValue, yValues))
            {
                return null;
            }
            var yValuedefinition = group._yValueDefinition();
            if (yValuedefinition != null)
            {
                // The range check comes first, so a definition that is also an aggregate or xy
                // definition still yields a range point. Changing this order changes which model
                // such definitions produce.
                var rangeValueDefinition = (yValuedefinition is IRangeValueEncodingDefinition) ? (yValuedefinition as IRangeValueEncodingDefinition) : null;
                if (rangeValueDefinition != null)
                {
                    return new _RangeValuePointDataModel(this, group, dataSlices, xValue, yValues, detailValue, aggregateValues);
                }
                var aggregateValueDefinition = (yValuedefinition is IAggregateValueEncodingDefinition) ? (yValuedefinition as IAggregateValueEncodingDefinition) : null;
                if (aggregateValueDefinition != null)
                {
                    // Aggregate and xy definitions both produce the same xy point model, and they
                    // get the same arguments as the range case.
                    return new _XyValuePointDataModel(this, group, dataSlices, xValue, yValues, detailValue, aggregateValues);
                }
                var xValueDefinition = (yValuedefinition is IXyValueEncodingDefinition) ? (yValuedefinition as IXyValueEncodingDefinition) : null;
                if (xValueDefinition != null)
                {
                    return new _XyValuePointDataModel(this, group, dataSlices, xValue, yValues, detailValue, aggregateValues);
                }
            }
            return null;
        }
    }
}
