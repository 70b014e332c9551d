/*
 * Turns a data source into stock-chart points for a cartesian category plot. _createPoints runs
 * one query per group. The query groups rows by an optional mirror time detail, then the first
 * non-trend detail, then the category fields. It takes Max aggregates of the high, low, open and
 * close fields, or of a single transaction field. _getYDimensionValues reads those aggregates back
 * by the same generated keys, and _createPoint wraps the result in a stock point. The X and Y
 * dimensions come from _StockDimensionBuilder when it returns one, otherwise from the base class.
 */
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// Stock-specific plot data model whose overrides replace how points, Y values and dimensions
    /// are produced for high/low/open/close and transaction encodings.
    /// </summary>
    public class _StockCartesianCategoryPlotDataModel : _CartesianCategoryPlotDataModel
    {
        public _StockCartesianCategoryPlotDataModel(IDataSource dataSource, ICartesianPlotDefinition definition, ICartesianCategoryEncodingDefinition categoryEncodingDefinition) : base(dataSource, definition, categoryEncodingDefinition) { }

        protected override List<ICartesianPointDataModel> _createPoints(List<ICartesianGroupDataModel> groups)
        {

            var categoryEncodingDefinition = this._cartesianPlotDefinition()._getEncodingsDefinition()._getCategoryEncodingDefinition() as ICartesianCategoryEncodingDefinition;

            // Reversed copy, so the encoding's own list is left unchanged. With fields [A, B],
            // grouping is added as B then A, and the last element after reversal is A, the first
            // original field.
            var categoryFields = (categoryEncodingDefinition._dataFieldDefinitions as List<IDataFieldDefinition>).slice().reverse();

            // Trend details are dropped here, and later only the first remaining detail takes part
            // in grouping and point building.
            var details = this._cartesianPlotDefinition()._detailDefinitions().filter(a => a._group != global::GrapeCity.DataVisualization.Options.Group.Trend);

            // When present, this detail becomes the outermost grouping, so the query's top-level
            // groups are its values and can be matched against a mirror group's key.
            var timeDetail = this._findMirrorDetailEncodingDefinition();

            var dataModels = new List<ICartesianPointDataModel>();

            foreach (var group in groups)
            {
                var xDimension = group._x();
                var yDimension = group._y();

                // allValues fixes the order in which built points are emitted. It holds hash keys
                // of the X dimension values on a linear scale, otherwise the category model keys.
                var allValues = new List<DataValueType>();
                var xMap = new _Map<DataValueType, IDimensionValue>();

                if (xDimension._getDefinition()._getDefaultScaleType() == global::GrapeCity.DataVisualization.Options.ValueScaleType.Linear)
                {
                    foreach (var value in xDimension._dimensionValues())
                    {
                        var key = this._generateHashKey(value._keys, value.rawValue);
                        allValues.push(key);
                        xMap._set(key, value);
                    }
                }
                else
                {
                    foreach (var xcm in this.categoryModels)
                    {
                        allValues.push(xcm.key);
                    }
                }

                var yMap = new _Map<DataValueType, IDimensionValue>();

                // yMap is filled only for a linear Y scale; for other scales it stays empty.
                if (yDimension._getDefinition()._getDefaultScaleType() == global::GrapeCity.DataVisualization.Options.ValueScaleType.Linear)
                {
                    foreach (var value in yDimension._dimensionValues())
                    {
                        yMap._set(value.rawValue, value);
                    }
                }

                var filters = new List<QueryFilterOption>();
                var groupBys = new List<QueryGroupByOption>();
                var aggregates = new List<QueryAggregateOption>();

                var query = _BuildInQueryBuilderCollection._defaultBuildInQueryBuilders()._dataSourceQuery(this._dataSource, null, this._definition()._pluginCollection);
                // The order of pushes defines the nesting of the query result: time detail first,
                // then detail, then each category field.
                if (timeDetail != null)
                {
                    groupBys.push(new QueryGroupByOption(new _GroupingDefinition(timeDetail._dataFieldDefinition, timeDetail._sortDefinition)));
                }


                if (details.Count > 0)
                {
                    var singleDetail = details[0];
                    groupBys.push(new QueryGroupByOption(new _GroupingDefinition(singleDetail._dataFieldDefinition, singleDetail._sortDefinition)));
                }

                // One filter covers all category fields rather than one filter per field.
                if (categoryEncodingDefinition._excludeNulls)
                {
                    filters.push(new QueryFilterOption(categoryFields, _FilterDefinition._categoryFilter));
                }

                foreach (var field in categoryFields)
                {
                    groupBys.push(new QueryGroupByOption(new _GroupingDefinition(field, categoryEncodingDefinition._sortDefinition, null, categoryEncodingDefinition._dateMode)));
                }

                var yValueDefinition = group._yValueDefinition();

                // Each aggregate is keyed as the localized Max name, an underscore, then the field
                // name. For a high field named Price, the key is that Max label followed by
                // "_Price". _getYDimensionValues builds the same strings to read the values back,
                // so the two must stay in step.
                if (yValueDefinition is IHlocStockValueEncodingDefinition)
                {
                    var hlocStockValueEncodingDefinition = yValueDefinition as IHlocStockValueEncodingDefinition;
                    var highFieldDefinition = hlocStockValueEncodingDefinition._highFieldDefinition;
                    // All four price fields use Max, so the aggregate key prefix is the same for
                    // each of them.
                    var aggregateType = Aggregate.Max;
                    if (highFieldDefinition != null)
                    {
                        var xKey = Aggregates.i18nAggregate(aggregateType) + '_' + highFieldDefinition._dataField._name;
                        aggregates.push(new QueryAggregateOption(highFieldDefinition, aggregateType, xKey));
                    }
                    var lowFieldDefinition = hlocStockValueEncodingDefinition._lowFieldDefinition;
                    if (lowFieldDefinition != null)
                    {
                        var xKey = Aggregates.i18nAggregate(aggregateType) + '_' + lowFieldDefinition._dataField._name;
                        aggregates.push(new QueryAggregateOption(lowFieldDefinition, aggregateType, xKey));
                    }

                    var openFieldDefinition = hlocStockValueEncodingDefinition._openFieldDefinition;
                    if (openFieldDefinition != null)
                    {
                        var xKey = Aggregates.i18nAggregate(aggregateType) + '_' + openFieldDefinition._dataField._name;
                        aggregates.push(new QueryAggregateOption(openFieldDefinition, aggregateType, xKey));
                    }

                    var closeFieldDefinition = hlocStockValueEncodingDefinition._closeFieldDefinition;
                    if (closeFieldDefinition != null)
                    {
                        var xKey = Aggregates.i18nAggregate(aggregateType) + '_' + closeFieldDefinition._dataField._name;
                        aggregates.push(new QueryAggregateOption(closeFieldDefinition, aggregateType, xKey));
                    }
                }
                else if (yValueDefinition is ITransactionStockValueEncodingDefinition)
                {
                    var transactionHlocStockValueEncodingDefinition = yValueDefinition as ITransactionStockValueEncodingDefinition;
                    var transactionDataFieldDefinition = transactionHlocStockValueEncodingDefinition._transactionDataFieldDefinition;
                    var type = Aggregate.Max;
                    var xKey = Aggregates.i18nAggregate(type) + '_' + transactionDataFieldDefinition._dataField._name;
                    aggregates.push(new QueryAggregateOption(transactionDataFieldDefinition, type, xKey));
                }

                // After the reversal this is the first field of the original list, so at least one
                // category field is required. Its Max is added under the same key scheme.
                var lastDateDataField = categoryFields[categoryFields.Count - 1];
                aggregates.push(new QueryAggregateOption(lastDateDataField, Aggregate.Max, Aggregates.i18nAggregate(Aggregate.Max) + '_' + lastDateDataField._dataField._name));
                // Legend, text and tooltip aggregates are appended after the value aggregates.
                aggregates.push(this._buildLegendQueryAggregateOptions().toArray());
                aggregates.push(this._buildTextQueryAggregateOptions().toArray());
                aggregates.push(this._buildTooltipQueryAggregateOptions().toArray());


                var queryResult = query.filter(filters).groupBy(groupBys).aggregate(aggregates).query();

                var nodes = new List<IQueryGrouping>();

                // For a mirror group, only the children of the top-level group whose key equals
                // the mirror dimension's key are used. If none matches, nodes stays empty and the
                // group gets no points.
                if (timeDetail != null && group is ICartesianMirrorGroupDataModel)
                {
                    foreach (var n in queryResult.groups)
                    {
                        if (_DataValueTypeEqualityComparer._dataValueTypeEqualityComparer._equalsWith(n.key, (group as ICartesianMirrorGroupDataModel)._mirrorDimension()._key()))
                        {
                            nodes = n._getChildren();
                            break;
                        }
                    }
                }
                else
                {
                    nodes = queryResult.groups;
                }

                // build maps an X key to the points created for it and is filled by
                // _buildPointsByGrouping.
                var build = new _Map<DataValueType, List<ICartesianPointDataModel>>();
                // With a detail, each node is one detail value, and its children carry the
                // category groupings.
                if (details.Count > 0)
                {
                    var singleDetail = details[0];
                    foreach (var node in nodes)
                    {
                        var detailValue = new _DetailValue(singleDetail, node.key);
                        this._buildPointsByGrouping(group, detailValue, node._getChildren(), categoryFields, xDimension, yDimension, xMap, yMap, build);
                    }
                }
                else
                {
                    this._buildPointsByGrouping(group, null, nodes, categoryFields, xDimension, yDimension, xMap, yMap, build);
                }

                // Points are emitted in allValues order, not query order. Keys with no built
                // points are skipped. Each point is added both to the returned list and to its
                // group.
                foreach (var allValue in allValues)
                {
                    var pointsByValue = build._get(allValue);
                    if (pointsByValue != null)
                    {
                        foreach (var point in pointsByValue)
                        {
                            dataModels.push(point);
                            group._points().push(point);
                        }
                    }
                }
            }
            return dataModels;
        }

        /// <summary>
        /// Returns the Y values of one grouping node, read from its aggregate items by the keys
        /// built in _createPoints.
        /// </summary>
        protected override List<IDimensionValue> _getYDimensionValues(IQueryGrouping node, IValueEncodingDefinition yValueDefinition, IDimension yDimension, _Map<DataValueType, IDimensionValue> cachedYDimensionValues)
        {
            var items = new List<DataValueType>();
            string key;


            if (yValueDefinition is IHlocStockValueEncodingDefinition)
            {
                var hlocStockValueEncodingDefinition = yValueDefinition as IHlocStockValueEncodingDefinition;
                // Fixed order high, low, open, close; consumers rely on these positions.
                var fields = new List<INumberDataFieldDefinition>();
                fields.Add(hlocStockValueEncodingDefinition._highFieldDefinition);
                fields.Add(hlocStockValueEncodingDefinition._lowFieldDefinition);
                fields.Add(hlocStockValueEncodingDefinition._openFieldDefinition);
                fields.Add(hlocStockValueEncodingDefinition._closeFieldDefinition);
                var aggregateType = Aggregate.Max;
                foreach (var field in fields)
                {
                    if (field != null)
                    {
                        var xKey = Aggregates.i18nAggregate(aggregateType) + '_' + field._dataField._name;
                        items.push(node.item._get(xKey));
                    }
                    else
                    {
                        // A missing field still takes its slot as a null, so four items are always
                        // produced for this encoding.
                        DataValueType value = null;
                        items.push(value);
                    }
                }
            }
            else if (yValueDefinition is ITransactionStockValueEncodingDefinition)
            {
                var transactionHlocStockValueEncodingDefinition = yValueDefinition as ITransactionStockValueEncodingDefinition;
                var transactionDataFieldDefinition = transactionHlocStockValueEncodingDefinition._transactionDataFieldDefinition;
                var type = Aggregate.Max;
                key = Aggregates.i18nAggregate(type) + '_' + transactionDataFieldDefinition._dataField._name;
                var dataValue = node.item._get(key);
                items.push(dataValue);
            }

            var values = new List<IDimensionValue>();

            foreach (var item in items)
            {
                values.push(new _DimensionValue(item));
            }

            // On a linear Y scale, each raw value is replaced by the Y dimension's own values that
            // compare equal. A value with no match is dropped, so the list can end up shorter than
            // the number of items.
            if (yDimension._getDefinition()._getDefaultScaleType() == global::GrapeCity.DataVisualization.Options.ValueScaleType.Linear)
            {
                var temp = new List<IDimensionValue>();
                foreach (var item in values)
                {
                    foreach (var value in yDimension._dimensionValues())
                    {
                        if (_DataValueTypeEqualityComparer._dataValueTypeEqualityComparer._equalsWith(item.rawValue, value.rawValue))
                        {
                            temp.push(value);
                        }
                    }
                }
                values = temp;
            }

            return values;
        }

        /// <summary>
        /// _StockDimensionBuilder gets the first X axis option, or null if there is none. When it
        /// returns null, the base class builds the dimension.
        /// </summary>
        protected override IDimension _createXDimension(IEncodingDefinition encodingDefinition, IDataSource dataSource)
        {
            var builder = new _StockDimensionBuilder();

            var axisOptions = this._definition()._axisOptions;
            var axisOptionsFiltered = axisOptions.filter(a => a.type == AxisType.X);

            var dimension = builder.build(encodingDefinition, axisOptionsFiltered.Count > 0 ? axisOptionsFiltered[0] : null);
            if (dimension != null)
            {
                return dimension;
            }
            return base._createXDimension(encodingDefinition, dataSource);
        }

        /// <summary>
        /// Same as the X case, but it uses the first Y axis option.
        /// </summary>
        protected override IDimension _createYDimension(IEncodingDefinition encodingDefinition, IDataSource dataSource)
        {
            var builder = new _StockDimensionBuilder();

            var axisOptions = this._definition()._axisOptions;
            var axisOptionsFiltered = axisOptions.filter(a => a.type == AxisType.Y);

            var dimension = builder.build(encodingDefinition, axisOptionsFiltered.Count > 0 ? axisOptionsFiltered[0] : null);
            if (dimension != null)
            {
                return dimension;
            }
            return base._createYDimension(encodingDefinition, dataSource);
        }

        protected override ICartesianPointDataModel _createPoint(ICartesianGroupDataModel group, IDataSlices dataSlices, IDimensionValue xValue, List<IDimensionValue> yValues, IDetailValue detailValue, _Map<string, DataValueType> aggregateValues = null)
        {
            // Returns null when the base check rejects the X and Y values.
            if (!this._canCreatePoint(xValue, yValues))
            {
                return null;
            }

            var yValueDefinition = group._yValueDefinition();
            // Only high/low/open/close encodings yield a point. Transaction and other encodings
            // fall through to null.
            if (yValueDefinition != null && (yValueDefinition as IHlocStockValueEncodingDefinition ?? null) != null)
            {
                // Formatting comes from the built-in string format builders with this definition's
                // plugins and is passed into the point.
                var stringFormatting = _BuildInStringFormatBuilderCollection._defaultBuildInstringFormatBuilders()._stringFormating(null, this._definition()._pluginCollection);
                return new _StockValuePointDataModel(this, group, dataSlices, xValue, yValues, detailValue, stringFormatting, aggregateValues);
            }
            return null;
        }
    }
}
