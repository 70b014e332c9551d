/*
 * Turns a Sankey plot's data source into a list of flow models, one for each accepted
 * source–target row or group, and these flows also serve as the plot's points. _initialize reads
 * the first value encoding and the two-field category encoding. It then either groups rows by the
 * from and to fields and aggregates the value, or, when no aggregate is set, selects each row as
 * it is. Each candidate must pass the subclass's _checkNodes test on its endpoints and
 * _filterDataValue on its parsed value before it is appended to _flows.
 */
using System;
using System.Collections.Generic;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;
using Object = System.Object;
using N16C=GrapeCity.DataVisualization.Chart;

namespace GrapeCity.DataVisualization.Chart
{
public abstract class _SankeyPlotDataModel : _PlotDataModel, ISankeyPlotDataModel
{
    public _SankeyPlotDataModel(IDataSource dataSource, IPlotDefinition definition) : base(dataSource, definition)
    {
        // The list starts empty here and is filled only by _initialize.
        _flows = new List<ISankeyFlowDataModel>();
    }
    private List<ISankeyFlowDataModel> _flowList;
    public List<ISankeyFlowDataModel> _flows
    {
        get
        {
            return this._flowList;
        }
        private set
        {
            this._flowList = value;
        }
    }
    /// <summary>
    /// Exposes the flows as the plot's points, so each flow that passed the filters counts as a
    /// point.
    /// </summary>
    public override List<IPointDataModel> _points()
    {
        return ArrayExtension.asArray<IPointDataModel>(this._flows);
    }
    public override void _initialize()
    {
        ISankeyPlotDefinition sankeyPlotDefinition = this._definition() as ISankeyPlotDefinition;
        List<IValueEncodingDefinition> valueEncodingDefinitions = sankeyPlotDefinition._encodingsDefinition._valueEncodingDefinitions;
        ISankeyCategoryEncodingDefinition categoryEncodingDefinition = sankeyPlotDefinition._encodingsDefinition._getSankeyCategoryEncodingDefinition();
        // With no value encoding or no Sankey category encoding, nothing is added and _flows stays
        // empty.
        if (!(valueEncodingDefinitions.Count <= 0)) {
            if (!(categoryEncodingDefinition == null)) {
                // Only the first value encoding drives the flow value; any further value encodings
                // are not read here.
                IAggregateValueEncodingDefinition encodingDefinition = valueEncodingDefinitions.@get(0) as IAggregateValueEncodingDefinition;
                Aggregate? aggregate = encodingDefinition._getAggregate();
                // These two plot options decide later whether a missing or NaN value still yields
                // a flow.
                ShowNulls valueShowNulls = sankeyPlotDefinition._plotOption.config.showNulls;
                ShowNulls valueShowNaNs = sankeyPlotDefinition._plotOption.config.showNaNs;
                IQuery query = _BuildInQueryBuilderCollection._defaultBuildInQueryBuilders()._dataSourceQuery(this._dataSource, null, this._definition()._pluginCollection);
                // Aggregated path: rows sharing the same from and to values collapse into one
                // group, and the value field is aggregated over each group.
                if (!(aggregate == null)) {
                    List<QueryGroupByOption> groupByOptions = new List<QueryGroupByOption>();
                    // When the encoding excludes nulls, the grouping gets the category filter;
                    // otherwise no filter is passed.
                    _FilterDefinition filterDefinition = categoryEncodingDefinition._excludeNulls ? _FilterDefinition._categoryFilter : null;
                    groupByOptions.push(new QueryGroupByOption(new _MultiDataFieldQueryGroupingDefinition(new List<IDataFieldDefinition>(){categoryEncodingDefinition._fromFieldDefinition, categoryEncodingDefinition._toFieldDefinition}, categoryEncodingDefinition._sortDefinition, filterDefinition), null));
                    // The result key joins the aggregate name and the field name, so an aggregate
                    // named Sum over a field named amount is read back as Sum:amount.
                    string aggregateResultName = $"{aggregate.Value.ToString()}:{encodingDefinition._getDataFieldDefinition()._dataField._name}";
                    List<QueryAggregateOption> groupAggregateOptions = new List<QueryAggregateOption>();
                    groupAggregateOptions.push(new QueryAggregateOption(encodingDefinition._getDataFieldDefinition(), aggregate.Value, aggregateResultName));
                    // Tooltip and text aggregates are added after the value aggregate so their
                    // results are carried on each group item.
                    groupAggregateOptions.push(ArrayExtension.toArray<QueryAggregateOption>(this._buildTooltipQueryAggregateOptions()));
                    groupAggregateOptions.push(ArrayExtension.toArray<QueryAggregateOption>(this._buildTextQueryAggregateOptions()));
                    foreach (IQueryGrouping group in query.groupBy(groupByOptions).aggregate(groupAggregateOptions).query().groups)
                    {
                        DataValueType from = group.item._get(categoryEncodingDefinition._fromFieldDefinition._dataField._name);
                        DataValueType to = group.item._get(categoryEncodingDefinition._toFieldDefinition._dataField._name);
                        DataValueType rawValue = group.item._get(aggregateResultName);
                        // Numbers pass through, dates become their numeric value, booleans and
                        // strings become 0, and null stays null.
                        double? value = this._parseSankeyNumber(rawValue);
                        if (this._checkNodes(from, to))
                        {
                            IDataSlices dataSlices = group._dataSlices;
                            if (this._filterDataValue(value, valueShowNulls, valueShowNaNs))
                            {
                                // The flow keeps the raw value beside the parsed number, plus the
                                // group's data slices and item.
                                this._flows.push(new _SankeyFlowDataModel(dataSlices, from, to, rawValue, value, group.item));
                            }
                        }
                    }
                    // Returning here stops the unaggregated path below from also running.
                    return;
                }
                // Unaggregated path: each source row yields its own flow, so repeated from–to
                // pairs become separate flows instead of one summed flow.
                List<QuerySelectOption> selectOptions = new List<QuerySelectOption>();
                selectOptions.push(new QuerySelectOption(categoryEncodingDefinition._fromFieldDefinition));
                selectOptions.push(new QuerySelectOption(encodingDefinition._getDataFieldDefinition()));
                selectOptions.push(new QuerySelectOption(categoryEncodingDefinition._toFieldDefinition));
                List<QueryAggregateOption> aggregateOptions = new List<QueryAggregateOption>();
                aggregateOptions.push(ArrayExtension.toArray<QueryAggregateOption>(this._buildTooltipQueryAggregateOptions()));
                aggregateOptions.push(ArrayExtension.toArray<QueryAggregateOption>(this._buildTextQueryAggregateOptions()));
                foreach (IQueryItem row in query.select(selectOptions).aggregate(aggregateOptions).query().items)
                {
                    DataValueType fromNumberValue = row.item._get(categoryEncodingDefinition._fromFieldDefinition._dataField._name);
                    DataValueType toNumberValue = row.item._get(categoryEncodingDefinition._toFieldDefinition._dataField._name);
                    // The value is read from the value field itself rather than from an aggregate
                    // key.
                    DataValueType rawValue = row.item._get(encodingDefinition._getDataFieldDefinition()._dataField._name);
                    double? value = this._parseSankeyNumber(rawValue);
                    if (this._checkNodes(fromNumberValue, toNumberValue))
                    {
                        if (this._filterDataValue(value, valueShowNulls, valueShowNaNs))
                        {
                            this._flows.push(new _SankeyFlowDataModel(row._dataSlices, fromNumberValue, toNumberValue, rawValue, value, row.item));
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// Maps a data value to a number for the flow; returns null for null input or for a value that
    /// is not a number, date, boolean or string.
    /// </summary>
    private double? _parseSankeyNumber(DataValueType value)
    {
        if (value == null)
        {
            return null;
        }
        double? valueAsNumber = null;
        if (Functions.TypeOf(value) == "number")
        {
            valueAsNumber = ((double?)(value));
        }
        else if (value.Value is Date)
        {
            valueAsNumber = ((Date)(value)).valueOf();
        }
        else if (Functions.TypeOf(value) == "boolean" || Functions.TypeOf(value) == "string")
        {
            valueAsNumber = 0;
        }
        return valueAsNumber;
    }
    /// <summary>
    /// Decides whether a parsed value produces a flow: a missing value passes only when showNulls
    /// is Zero, NaN only when showNaNs is Zero, and any other value only when it is 0 or greater,
    /// so -5 is dropped and 0 is kept.
    /// </summary>
    private bool _filterDataValue(double? value, ShowNulls valueShowNulls, ShowNulls valueShowNaNs)
    {
        if (!(value.HasValue) && valueShowNulls == ShowNulls.Zero)
        {
            return true;
        }

        // Checked before the range test because NaN >= 0 is false, so NaN would otherwise be
        // dropped.
        if (Functions.isNaN(value) && valueShowNaNs == ShowNulls.Zero)
        {
            return true;
        }

        if (value.HasValue)
        {
            double defaultValue = 0;
            double? actualValue = value;
            if (actualValue >= defaultValue)
            {
                return true;
            }
        }

        return false;
    }
    /// <summary>
    /// Subclasses decide which source and target values count as valid nodes; a false result skips
    /// that row or group.
    /// </summary>
    protected abstract bool _checkNodes(DataValueType source, DataValueType target);
}
}
