/*
 * Builds a tree of groupings from item slices, one level for each group-by option.
 * `_buildGroupings` takes the first option off the list and picks a key builder for it.
 * `_onSliced` filters the slice and buckets the remaining item indexes by key, then turns each
 * bucket into a group and sorts the groups. Each new group is added to the parent's children, and
 * the builder then recurses into each group with the options that are left. The option list passed
 * in is shortened by the call, while each recursive call gets its own copy.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.TypeScript;
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public class _ItemsQueryGroupingsBuilder
    {
        /// <summary>
        /// Shared instance that the recursion in `_buildGroupings` uses for the nested levels.
        /// </summary>
        public static readonly _ItemsQueryGroupingsBuilder _defaultGroupingsBuilder = new _ItemsQueryGroupingsBuilder();

        /// <summary>
        /// For each grouping field, the value is computed over all items of the slice and stored on
        /// the group under the field's name.
        /// </summary>
        private _ItemsQueryGrouping _tryToBuildOneGroup(DataValueType key, _ItemsDataSlices dataSlices, IQueryGrouping parentGrouping, List<IDataFieldDefinition> dataFieldDefinitions)
        {
            var group = new _ItemsQueryGrouping(key, dataSlices, parentGrouping, dataFieldDefinitions);

			foreach (var dDef in dataFieldDefinitions)
            {
                var data2 = dDef._dataField._toValue(dataSlices._items);
                group.item._set(dDef._dataField._name, data2);
            }
            return group;
        }


        private List<IQueryGrouping> _onSliced(IItemsGroupingKeyBuilder<DataValueType> keyBuilder, IQueryGrouping parentGrouping, _ItemsDataSlices dataSlices, QueryGroupByOption groupByOption, IAggregator aggregator, PluginCollection pluginCollection)
        {
            // Names of the grouping fields, handed to the slice filter below.
            List<string> localDataFieldsForFilter = new List<string>();
            var dataFieldDefinitions = new List<IDataFieldDefinition>();

            // If the definition is neither the single-field nor the multi-field kind, both lists
            // stay empty.
            if (groupByOption.groupingDefinition is IDataFieldQueryGroupingDefinition)
            {
                var groupingDef = groupByOption.groupingDefinition as IDataFieldQueryGroupingDefinition;

				dataFieldDefinitions.push(groupingDef._groupingFieldDefinition);

				localDataFieldsForFilter.push(groupingDef._groupingFieldDefinition._dataField._name);
            }
            else if (groupByOption.groupingDefinition is IMultiDataFieldQueryGroupingDefinition)
            {
                var multiGroupingDef = groupByOption.groupingDefinition as IMultiDataFieldQueryGroupingDefinition;

				foreach (var gDef in multiGroupingDef._groupingFieldDefinitions)
                {
					dataFieldDefinitions.push(gDef);
					localDataFieldsForFilter.push(gDef._dataField._name);
                }
            }

            var groupingDataSlicesFilter = new _ItemsDataSlicesFilter(groupByOption.groupingDefinition._filterDefinition, localDataFieldsForFilter, pluginCollection);

            var childrenGroups = new List<_ItemsQueryGrouping>();


            // Maps each key to its bucket's position in `valueIndexes`, so buckets keep the order
            // in which keys first appear. For example, keys A, B, A at indexes 0, 1, 2 give
            // [A:{0,2}, B:{1}].
            var distinctValues = new _Map<DataValueType, int?>();
            var valueIndexes = new List<_ItemsDataValueCollection<DataValueType>>();

            var bgn = groupingDataSlicesFilter._filter(dataSlices);

			bgn._indexes.forEach((index) =>
			{
				var item = bgn._itemsDataSource._items[index];
				var key = keyBuilder._buildGroupingKey(item);
                var i = distinctValues._get(key);

				if (i != null)
				{
					valueIndexes[i.Value].push(index);
				}
				else
				{
					valueIndexes.push(new _ItemsDataValueCollection<DataValueType>(key, index));
					distinctValues._set(key, valueIndexes.Count - 1);
				}
			});

            foreach (var dStat in valueIndexes)
            {
                // Each bucket becomes a slice over the same filtered data source, limited to that
                // bucket's indexes.
                var datsSlices = new _ItemsDataSlices(bgn._itemsDataSource, dStat._itemIndexes);
                var group = this._tryToBuildOneGroup(dStat._key, datsSlices, parentGrouping, dataFieldDefinitions);
                if (group != null)
                {
					childrenGroups.push(group);
                }
            }

			// The grouping definition's sort rule is applied; when it has none, the first-seen
			// order is kept.
			var _sortGroups = new _ItemsQueryGroupingsSorter<_ItemsQueryGrouping>(groupByOption.groupingDefinition._sortDefinition, aggregator);

			_sortGroups._sort(childrenGroups);

            return childrenGroups.map(x => (IQueryGrouping)x);
        }


        public List<IQueryGrouping> _buildGroupings(_ItemsDataSlices dataSlices, List<QueryGroupByOption> groupByOptions, IQueryGrouping parent, IAggregator aggregator, PluginCollection pluginCollection)
        {
			// Base case of the recursion: with no options left, the level has no groups.
			if (groupByOptions.Count == 0)
			{
				return new List<IQueryGrouping>();
			}

			// `shift` removes the option from the caller's list, so the count checked at the end
			// counts only the deeper levels.
			var groupByOption = groupByOptions.shift();

            IItemsGroupingKeyBuilder<DataValueType> keyBuilder = null;

            if (groupByOption.groupingDefinition is IDataFieldQueryGroupingDefinition)
            {
                var groupingDef = groupByOption.groupingDefinition as IDataFieldQueryGroupingDefinition;

                keyBuilder = new _ItemsQueryGroupingKeyBuilder(groupingDef._groupingFieldDefinition, groupingDef._dateMode);
            }
            else if (groupByOption.groupingDefinition is IMultiDataFieldQueryGroupingDefinition)
            {
                var multiGroupingDef = groupByOption.groupingDefinition as IMultiDataFieldQueryGroupingDefinition;

                // A multi-field definition with a single field uses the plain builder, and no date
                // mode is passed.
                if (multiGroupingDef._groupingFieldDefinitions.Count == 1)
                {
                    keyBuilder = new _ItemsQueryGroupingKeyBuilder(multiGroupingDef._groupingFieldDefinitions.get(0));
                }
                else
                {
                    keyBuilder = new _ItemsQueryMultiGroupingKeyBuilder(multiGroupingDef._groupingFieldDefinitions);
                }
            }

            var groups = this._onSliced(keyBuilder, parent, dataSlices, groupByOption, aggregator, pluginCollection);

            // New groups are appended to the parent's existing child list, which is how the nested
            // levels join the tree.
            if (parent != null)
            {
                var oldGroups = parent._getChildren();

				groups.forEach(group => oldGroups.push(group));
            }

            if (groupByOptions.Count > 0)
            {
				foreach (var group in groups)
                {
					// The result is ignored because the children are already attached through the
					// parent. `slice()` gives each sibling its own copy, since the nested call
					// shifts the list again.
					_defaultGroupingsBuilder._buildGroupings(group._dataSlices as _ItemsDataSlices, groupByOptions.slice(), group, aggregator, pluginCollection);
                }
            }

            return groups;
        }
    }
}
