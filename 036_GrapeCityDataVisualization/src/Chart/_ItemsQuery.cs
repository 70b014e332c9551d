/*
 * Runs a query over an items data source. Each filter and then each sort order is applied to a
 * slice set that starts with all of the source's indexes. The requested group, aggregate and
 * select field names are recorded in the result info, and the remaining rows are either grouped
 * into a tree or turned into flat items. Aggregate and select values come from one aggregator
 * resolved from the plugin collection at construction. Every option list is emptied after each
 * run, so options must be supplied again before the next call to query().
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using GrapeCity.DataVisualization.TypeScript;
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public class _ItemsQuery : Query
    {
        protected readonly PluginCollection _pluginCollection;
        private _ItemsDataSource _DataSource;
        private IAggregator _Aggregator;
        
    public _ItemsQuery(
            _ItemsDataSource dataSource,
            PluginCollection pluginCollection
        )
        : base()
        {
            this._DataSource = dataSource;
              this._pluginCollection = pluginCollection;
              // The aggregator is resolved once here and then shared by grouping, item and
              // aggregate evaluation in every later query.
              this._Aggregator = _BuildInAggregatorBuilderCollections._defaultBuildInAggregatorBuilders()._getAggregator(this._pluginCollection);
        
    }

        public override QueryResult query()
        {
            var result = new QueryResult();
            var dataSlices = new _ItemsDataSlices(this._DataSource, this._DataSource._indexes);
            // Each filter and then each sort receives the previous step's output, so filters
            // narrow the set before any ordering is done.
            foreach (var filterOption in this._filterOptions)
            {
                dataSlices = this.applyFilter(filterOption, dataSlices);
            }
            foreach (var orderByOption in this._orderByOptions)
            {
                dataSlices = this.applyOrderBy(orderByOption, dataSlices);
            }
            foreach (var groupByOption in this._groupByOptions)
            {
                result.info.groupFields.push(groupByOption.groupingField);
            }
            foreach (var aggregateOption in this._aggregateOptions)
            {
                result.info.aggregateFields.push(aggregateOption.aggregateField);
            }
            foreach (var queryOption in this._selectOptions)
            {
                result.info.selectFields.push(queryOption.dataFieldDefinition._dataField._name);
            }
            // groupData yields no groupings when there are no group-by options, which sends the
            // query down the flat item path.
            var groupings = this.groupData(this._groupByOptions.slice(), dataSlices);
            if (groupings.Count > 0)
            {
                // getGroupingAggregateValues is passed as the callback with 0 as the starting
                // level, so each visited grouping's item gets aggregate and select values over
                // that grouping's own slices.
                _TreeNodeUtility._traverseDFS<IQueryGrouping>(groupings, this.getGroupingAggregateValues, 0);
                foreach (var grouping in groupings)
                {
                    result.groups.push(grouping);
                }
            }
            else
            {
                // With select options there is one item per remaining row: 3 filtered rows with a
                // select on name and a sum on sales give 3 items, each summing only its own row.
                result.items = this.createQueryItems(this._selectOptions, dataSlices);
                // The list is empty when there are no select options or no rows are left; then a
                // single item over the whole slice set carries the aggregates, so 3 rows with a
                // sum on sales give one item with the total.
                if (result.items.Count == 0)
                {
                    var item = new _ItemsQueryItem(dataSlices);
                    for (var i = 0; i < this._aggregateOptions.Count; i += 1)
                    {
                        var aggregateOption = this._aggregateOptions.get(i);
                        item.item._set(aggregateOption.aggregateField, this.aggregate(aggregateOption, dataSlices));
                    }
                    result.items.push(item);
                }
                else
                {
                    for (var i = 0; i < result.items.Count; i += 1)
                    {
                        var queryItem = result.items.get(i);
                        for (var j = 0; j < this._aggregateOptions.Count; j += 1)
                        {
                            var aggregateOption = this._aggregateOptions.get(j);
                            // Items built by createQueryItems hold _ItemsDataSlices, so this cast
                            // yields the row's single-index slice set.
                            queryItem.item._set(aggregateOption.aggregateField, this.aggregate(aggregateOption, queryItem._dataSlices as _ItemsDataSlices));
                        }
                    }
                }
            }
            // Resetting here ties each set of options to one query() call.
            this._groupByOptions = new List<QueryGroupByOption>();
            this._orderByOptions = new List<QueryOrderByOption>();
            this._selectOptions = new List<QuerySelectOption>();
            this._filterOptions = new List<QueryFilterOption>();
            this._aggregateOptions = new List<QueryAggregateOption>();
            return result;
        }

        private _ItemsDataSlices applyFilter(QueryFilterOption option, _ItemsDataSlices dataSlices)
        {
            var filter = option.filterDefinition;
            var fields = option.dataFieldDefinitions.map(definition => definition._dataField._name);
            var filter1 = new _ItemsDataSlicesFilter(filter, fields, this._pluginCollection);
            return filter1._filter(dataSlices);
        }
        private _ItemsDataSlices applyOrderBy(QueryOrderByOption option, _ItemsDataSlices dataSlices)
        {
            var sorter = new _ItemsDataSlicesSorter(option.sortDefinition, option.dataFieldDefinition);
            return sorter._sort(dataSlices);
        }

        private List<IQueryGrouping> groupData(List<QueryGroupByOption> options, _ItemsDataSlices dataSlices, IQueryGrouping? parent = null)
        {
            if (options.Count <= 0)
            {
                return new List<IQueryGrouping>();
            }
            // The grouping builder receives the full option list together with the aggregator, the
            // plugins and the given parent for the groupings it builds.
            return _ItemsQueryGroupingsBuilder._defaultGroupingsBuilder._buildGroupings(dataSlices, options, parent, this._Aggregator, this._pluginCollection);
        }

        private List<IQueryItem> createQueryItems(List<QuerySelectOption> options, _ItemsDataSlices dataSlices)
        {
            var items = new List<IQueryItem>();
            if (options.Count > 0)
            {
                // Every index becomes its own slice set over the same data source, and each select
                // field is read with Aggregate.none over that single row.
                dataSlices._indexes.forEach(index =>
                {
                    var itemDataSlices = new _ItemsDataSlices(dataSlices._itemsDataSource, new List<int> { index });
                    var item = new _ItemsQueryItem(itemDataSlices);
                    foreach (var option in options)
                    {
                        var fieldName = option.dataFieldDefinition._dataField._name;
                        var fieldValue = _ItemsDataSlicesAggregate._defaultAggregate._aggregate(this._Aggregator, itemDataSlices, option.dataFieldDefinition._dataField, Aggregate.none);
                        item.item._set(fieldName, fieldValue);
                    }
                    items.push(item);
                });
                return items;
            }
            return items;
        }

        /// <summary>
        /// Aggregates the whole given slice set with no item limit.
        /// </summary>
        private DataValueType? aggregate(QueryAggregateOption option, _ItemsDataSlices dataSlices)
        {
            return _ItemsDataSlicesAggregate._defaultAggregate._aggregate(this._Aggregator, dataSlices, option.dataFieldDefinition._dataField, option.aggregate, null);
        }
        
        /// <summary>
        /// Aggregate fields are set first and select fields second; the select fields are read with
        /// Aggregate.none over the grouping's whole slice set rather than over a single row.
        /// </summary>
        private void getGroupingAggregateValues(IQueryGrouping grouping, int level)
        {
            foreach (var option in this._aggregateOptions)
            {
                var aggregateField = option.aggregateField;
                var aggregateValue = this.aggregate(option, grouping._dataSlices as _ItemsDataSlices);
                grouping.item._set(aggregateField, aggregateValue);
            }
            foreach (var option in this._selectOptions)
            {
                var fieldName = option.dataFieldDefinition._dataField._name;
                var fieldValue = _ItemsDataSlicesAggregate._defaultAggregate._aggregate(this._Aggregator, grouping._dataSlices as _ItemsDataSlices, option.dataFieldDefinition._dataField, Aggregate.none);
                grouping.item._set(fieldName, fieldValue);
            }
        }        
    }
}
