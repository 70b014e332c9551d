/*
 * Adds aggregate rows to the item lists of data sources. The input is an aggregate transform
 * option. transform picks the matching data sources and either aggregates all items into one row
 * or, with groupby fields, builds groups through groupItems and aggregates each group. Each result
 * row is spliced into the same item list at a position that setConcatIndexAndItem chooses from the
 * concat type. After the insertions, the source is re-indexed and defineSchema registers any new
 * output fields.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class _AggregateDataSourceTransformPlugin : IDataSourceTransform, IQueryInterface, IPlugin
    {
        /// <summary>
        /// Shared instance; the constructor is private, so callers use this one.
        /// </summary>
        public static readonly _AggregateDataSourceTransformPlugin _defaultPlugin = new _AggregateDataSourceTransformPlugin();

        private _AggregateDataSourceTransformPlugin()
        {
            name = "aggregateTransform";
            priority = Constants.TRANSFORM_PRIORITY_AGGREGATE;
            type = "aggregate";
        }

        /// <summary>
        /// Changes dataSource._items in place. Options of any other kind are ignored.
        /// </summary>
        public void transform(IDataSourceDictionary dataSourceDictionary, Options.ITransformOption option, PluginCollection pluginCollection = null)
        {
            if (option is IAggregateTransformOption)
            {
                var names = option.names;
                foreach (var dataSource in dataSourceDictionary._dataSources)
                {
                    // With a names filter, unnamed sources and sources whose schema name is not
                    // listed are skipped. A null filter processes every source.
                    if (!ReferenceEquals(names, null) && (ReferenceEquals(dataSource._schema._name, null) || names.indexOf(dataSource._schema._name) < 0))
                        continue;
                    var option2 = option as IAggregateTransformOption;
                    var concatOption = option2.concat;
                    var itemArray = dataSource._items;
                    var groupbyArray = option2.groupby;
                    var aggregateArray = option2.aggregate;
                    var concatArray = new List<object>();
                    // Custom positions are resolved to item objects before anything is inserted.
                    // Insertions shift indexes, but later indexOf calls still find the original
                    // items by reference.
                    if (concatOption.type == ConcatType.Custom)
                        concatArray = getIndexOfCustomConcat(itemArray, concatOption.customArray);

                    // Without groupby, every item is aggregated into a single row.
                    if (ReferenceEquals(groupbyArray, null))
                    {
                        var fieldMap = new Dictionary<string, DataValueType>();
                        foreach (var aggregateOption in option2.aggregate)
                        {
                            var dataItemBinding = new _DataItemBinding(aggregateOption.field);
                            var outputKey = aggregateOption.outputAs != null ? aggregateOption.outputAs : aggregateOption.field;
                            var value = _DefaultAggregator._defaultAggregator._aggregate(aggregateOption.op, itemArray, dataItemBinding);
                            // Each output key, taken from outputAs or else the field name, may
                            // appear only once per row. A second aggregate writing the same key
                            // throws OutputKeyRedefined. Aggregates with no key are dropped.
                            if (outputKey != null)
                                if (!_NativeExtension.hasProperty(fieldMap, outputKey, false))
                                    fieldMap.set(outputKey, value);
                                else
                                    throw new RuntimeError(ErrorCode.OutputKeyRedefined, outputKey);
                        }
                        // Only the first custom position is used here, because there is exactly
                        // one row.
                        setConcatIndexAndItem(itemArray, new _DataItemsGroup(fieldMap), fieldMap, concatOption.type, concatArray.Count > 0 ? concatArray.get(0) : null);
                    }
                    else
                    {
                        var groups = groupItems(dataSource, groupbyArray);
                        foreach (var group in groups)
                        {
                            var newFieldMap = group._aggregate(aggregateArray);
                            // Groups whose aggregate returns null add no row and consume no custom
                            // position.
                            if (newFieldMap != null)
                            {
                                // Custom positions are consumed in group order. Once they run out,
                                // the value is null and the row goes to the end.
                                var concatItem = concatArray.Count > 0 ? concatArray.shift() : null;
                                setConcatIndexAndItem(itemArray, group, newFieldMap, concatOption.type, concatItem);
                            }
                        }
                    }
                    dataSource._reIndexes(null);
                    defineSchema(dataSource);
                }
            }
        }

        /// <summary>
        /// Groups are kept in order of first appearance. Each item is compared against every
        /// existing group, so the cost grows with items times groups. An item joins the first group
        /// whose key fields match; otherwise it starts a new group.
        /// </summary>
        private List<_DataItemsGroup> groupItems(IDataSource dataSource, List<string> groupbyArray)
        {
            var itemGroups = new List<_DataItemsGroup>();
            for (var i = 0; i < dataSource._items.Count; i++)
            {
                var item = dataSource._items.get(i);
                var fieldMap = new Dictionary<string, DataValueType>();
                foreach (var fieldName in groupbyArray)
                    if (_NativeExtension.hasProperty(item, fieldName, true))
                        fieldMap.set(fieldName, _DataValueTypeUtil._createDataValueType(_NativeExtension.getPropertyValue(item, dataSource._schema._fields.get(fieldName)._name)));
                var matchGroup = false;
                foreach (var group in itemGroups)
                    if (group._isDuplicate(fieldMap))
                    {
                        matchGroup = true;
                        group._append(item, i);
                        break;
                    }
                if (!matchGroup)
                {
                    var newGroup = new _DataItemsGroup(fieldMap);
                    newGroup._append(item, i);
                    itemGroups.push(newGroup);
                }
            }
            return itemGroups;
        }

        /// <summary>
        /// Positions come from item references, so they stay correct after earlier inserts. Example
        /// with GroupEnd: items [a,b,c], groups {a,c} then {b}. The first group ends at c (index
        /// 2), giving [a,b,c,G1]. The second ends at b (index 1), giving [a,b,G2,c,G1].
        /// </summary>
        private void setConcatIndexAndItem(List<object> arr, _DataItemsGroup group, Dictionary<string, DataValueType> fieldMap, ConcatType concatOptionType, object value)
        {
            var concatIndex = 0;
            switch (concatOptionType)
            {
                case ConcatType.Start:
                    concatIndex = 0;
                    break;
                case ConcatType.End:
                    concatIndex = arr.Count;
                    break;
                case ConcatType.GroupStart:
                    // A group with no start item keeps index 0, so its row goes first.
                    if (ReferenceEquals(group._startItem, null))
                        break;
                    concatIndex = arr.indexOf(group._startItem);
                    break;
                case ConcatType.GroupEnd:
                    if (!ReferenceEquals(group._endItem, null))
                        concatIndex = arr.indexOf(group._endItem) + 1;
                    else
                        concatIndex = arr.Count;
                    break;
                case ConcatType.Custom:
                    // A null custom item, from an out-of-range position, appends at the end.
                    concatIndex = !ReferenceEquals(value, null) ? arr.indexOf(value) : arr.Count;
                    break;
            }
            arr.splice(
                concatIndex,
                new int?(0),
                fieldMap.as_());
        }

        /// <summary>
        /// Out-of-range indexes map to null. Example: positions [1,5] over 3 items give [items[1],
        /// null].
        /// </summary>
        private List<object> getIndexOfCustomConcat(List<object> itemArray, List<int> concatArray)
        {
            var list = new List<object>();
            foreach (var index in concatArray)
            {
                object value = null;
                if (index < itemArray.Count && -1 < index)
                    value = itemArray.get(index);
                list.push(value);
            }
            return list;
        }

        /// <summary>
        /// Covers inserted aggregate rows as well as original items. Unknown properties get a null
        /// field. A null field is upgraded to a number field when a numeric value is seen. Existing
        /// typed fields are left unchanged.
        /// </summary>
        private void defineSchema(IDataSource dataSource)
        {
            var fieldMap = dataSource._schema._fields;
            var itemArray = dataSource._items;
            var dataSourceName = dataSource._schema._name;
            foreach (var item in itemArray)
            {
                var propertyList = _NativeExtension.properties(item, true, true, true, false, false);
                foreach (var prop in propertyList)
                {
                    var f = fieldMap.get(prop);
                    if (ReferenceEquals(f, null))
                        fieldMap.set(prop, f = new _NullDataField(prop, dataSourceName));
                    var value = _NativeExtension.getPropertyValue(item, prop);

                    if (f is _NullDataField)
                        if (Functions.TypeOf(value) == "number")
                            fieldMap.set(prop, new _NumberDataField(prop, dataSourceName));
                }
            }
        }

        public IQueryInterface queryInterface(string name)
        {
            // Only the "type" and "aggregate" interface names resolve to this plugin.
            if (name == "type" || name == "aggregate")
            {
                return this;
            }
            return null;
        }

        public string name { get; private set; }

        public string type { get; private set; }

        public double priority { get; private set; }
    }
}
