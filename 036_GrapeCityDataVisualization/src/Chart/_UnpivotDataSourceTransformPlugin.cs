/*
 * Turns the "wide" rows of one data source into "long" rows and registers the result as a new data
 * source under the option's output name. transform is the entry point: it resolves the source from
 * the option's single name, skips sources that cannot be unpivoted, and validates the value fields
 * and the two new field names against the source schema. It then expands each row into one row per
 * value field and builds a schema and items data source from those rows. The helpers share no
 * state, so the class runs as one shared instance.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class _UnpivotDataSourceTransformPlugin : IDataSourceTransform, IQueryInterface, IPlugin
    {
        /// <summary>
        /// Shared instance; the private constructor means callers use this instead of creating
        /// their own.
        /// </summary>
        public static readonly _UnpivotDataSourceTransformPlugin _defaultPlugin = new _UnpivotDataSourceTransformPlugin();
        public string name { get; private set; }
        public string type { get; private set; }
        public double priority { get; private set; }

        private _UnpivotDataSourceTransformPlugin()
        {
            name = "";
            type = "";
            priority = 0;
        }

        /// <summary>
        /// A null list yields null, which is passed on to the data source lookup; a single-entry
        /// list yields that entry; any other list throws.
        /// </summary>
        private string _extractCategoryField(List<string> names)
        {
            if(names == null)
            {
                return null;
            }
            if(Array.isArray(names) && names.Count == 1)
            {
                return names.get(0);
            }
            throw new RuntimeError(ErrorCode.InvalidUnpivotTransformOption, names);
        }

        /// <summary>
        /// Refuses only a source that has no items, has no schema name and is not the dictionary's
        /// default source; any one of those being different allows the unpivot.
        /// </summary>
        private bool _canUnpivot(IDataSource dataSource, IDataSourceDictionary dataSourceDictionary)
        {
            return !(dataSource._items.Count == 0 && dataSource._schema._name == null && dataSource != dataSourceDictionary._defaultDataSource);
        }

        /// <summary>
        /// Keeps the requested field names that exist in the schema, in the requested order;
        /// unknown names are dropped silently. A null or empty request selects every schema field.
        /// </summary>
        private List<string> _extractValueSchemaFieldNames(IUnpivotCategoryOption category, IDataSource dataSource)
        {
            var valueFieldNames = category.from;
            var definedFieldNames = _NativeExtension.properties(dataSource._schema._fields);

            if(valueFieldNames == null || valueFieldNames.Count == 0)
            {
                return definedFieldNames;
            }

            return valueFieldNames.filter((fieldName) => definedFieldNames.indexOf(fieldName) > -1);
        }

        /// <summary>
        /// The new category field must not collide with an existing schema field, or its values
        /// would overwrite real data in each output row.
        /// </summary>
        private string _extractCategoryFieldAs(IUnpivotCategoryOption category, IDataSource dataSource)
        {
            var fieldAs = category.fieldAs;
            if(_NativeExtension.properties(dataSource._schema._fields).some((fieldName) => fieldAs == fieldName))
            {
                throw new RuntimeError(ErrorCode.InvalidUnpivotTransformOption, fieldAs);
            }
            return fieldAs;
        }

        /// <summary>
        /// The value field name is checked against the schema fields and also against the category
        /// field name, so the two new columns cannot overwrite each other or existing data.
        /// </summary>
        private string _extractValueFieldAs(IUnpivotTransformOption transformOption, IDataSource dataSource)
        {
            var categoryFieldAs = transformOption.category.fieldAs;
            var definedFieldNames = _NativeExtension.properties(dataSource._schema._fields);
            var fieldNames = definedFieldNames;
            fieldNames.push(categoryFieldAs);

            var fieldAs = transformOption.valueFieldAs;
            if(fieldNames.some((fieldName) => fieldAs == fieldName))
            {
                throw new RuntimeError(ErrorCode.InvalidUnpivotTransformOption, fieldAs);
            }
            return fieldAs;
        }

        /// <summary>
        /// For each item and each value field, copies every non-value field and adds the category
        /// and value pair. For example, {region:"A", q1:1, q2:2} with value fields [q1, q2],
        /// category "quarter" and value "amount" gives {region:"A", quarter:"q1", amount:1} and
        /// {region:"A", quarter:"q2", amount:2}.
        /// </summary>
        private List<object> _unpivotItems(List<object> items, List<string> valueFieldNames, string categoryFieldAs, string valueFieldAs)
        {
            List<object> valueItems = new List<object>();
            // With no value fields there is nothing to expand, so the items are copied one to one
            // instead.
            if(valueFieldNames.Count == 0)
            {
                return _copy(items, valueItems);
            }
            foreach(var item in items)
            {
                foreach(var valueFieldName in valueFieldNames)
                {
                    Dictionary<string, object> valueItem = new Dictionary<string, object>();
                    foreach(var fieldName in _NativeExtension.properties(item))
                    {
                        var value = _NativeExtension.getPropertyValue(item, fieldName);
                        // Fields that are not value fields pass through unchanged into every
                        // generated row.
                        if(valueFieldNames.indexOf(fieldName) == -1)
                        {
                            valueItem.set(fieldName, value);
                            continue;
                        }
                        if(valueFieldName == fieldName)
                        {
                            valueItem.set(categoryFieldAs, (DataValueType)fieldName);
                            valueItem.set(valueFieldAs, value);
                        }
                    }
                    // A row with no properties is not added to the output.
                    if(_NativeExtension.properties(valueItem).Count > 0)
                    {
                        valueItems.push(valueItem);
                    }
                }
            }
            return valueItems;
        }

        /// <summary>
        /// Copies each item's properties into a new dictionary, so the output rows are separate
        /// objects from the source items.
        /// </summary>
        private List<object> _copy(List<object> source, List<object> dest)
        {
            foreach(var sourceItem in source)
            {
                var destItem = new Dictionary<string, object>();
                foreach(var fieldName in _NativeExtension.properties(sourceItem))
                {
                    destItem.set(fieldName, _NativeExtension.getPropertyValue(sourceItem, fieldName));
                }
                dest.push(destItem);
            }
            return dest;
        }

        /// <summary>
        /// The items are wrapped as a data option named outputAs, and the unpivot schema builder
        /// infers the schema from those values before the items source is created.
        /// </summary>
        private IDataSource _createDataSourceFromValueSchema(string outputAs, List<object> items, PluginCollection pluginCollection)
        {
            var dataOption = _DataUtility._buildData(outputAs, items);
            var schemaBuilder = new _UnpivotDataSchemaBuilder();
            var schema = schemaBuilder._buildDataSchema(dataOption.values, dataOption, pluginCollection);
            return new _ItemsDataSource(dataOption.values, schema: schema);
        }

        public void transform(IDataSourceDictionary dataSourceDictionary, ITransformOption transformOption, PluginCollection pluginCollection = null)
        {
            // Options of any other transform kind are ignored, so this transform can run alongside
            // others.
            if(transformOption is IUnpivotTransformOption == false)
            {
                return;
            }

            var unpivotTransformOption = transformOption as IUnpivotTransformOption;
            var names = unpivotTransformOption.names;

            var categoryFieldName = _extractCategoryField(names);
            var dataSource = dataSourceDictionary._dataSource(categoryFieldName);
            var category = unpivotTransformOption.category;
            var outputAs = unpivotTransformOption.outputAs;

            // The guard runs before field validation, so a source that is skipped never raises an
            // invalid-option error.
            if(!_canUnpivot(dataSource, dataSourceDictionary))
            {
                return;
            }

            var items = dataSource._items;
            var valueFieldNames = _extractValueSchemaFieldNames(category, dataSource);
            var categoryFieldAs = _extractCategoryFieldAs(category, dataSource);
            var valueFieldAs = _extractValueFieldAs(unpivotTransformOption, dataSource);

            var valueItems = _unpivotItems(items, valueFieldNames, categoryFieldAs, valueFieldAs);
            var valueSchemaOutputDataSource = _createDataSourceFromValueSchema(outputAs, valueItems, pluginCollection);

            // The original source stays in the dictionary; the unpivoted result is added beside
            // it.
            dataSourceDictionary._add(valueSchemaOutputDataSource);
        }

        public IQueryInterface queryInterface(string name)
        {
            if(name == "" || name == "")
            {
                return this;
            }
            return null;
        }
    }
}
