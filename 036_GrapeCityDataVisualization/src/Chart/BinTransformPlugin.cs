/*
 * Groups data items for aggregation and adds derived bin fields to data source schemas.
 * _DataItemsGroup collects the items that share one set of group-field values. It tracks the first
 * appended item and the item with the highest index. It then builds an output row that joins the
 * group values with one aggregated value per aggregate option. _BinDataSourceTransformPlugin walks
 * the data sources of a dictionary, optionally filtered by name, and adds a numeric or date bin
 * field built from the bin option to each schema, leaving schemas that already hold a field of
 * that name unchanged.
 */
using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.Options;
using System.Collections.Generic;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class _DataItemsGroup
    {
        /// <summary>
        /// Field values shared by every item in the group; they are copied into each aggregated row
        /// and are what _isDuplicate compares against.
        /// </summary>
        private readonly Dictionary<string, DataValueType> _groupfields;

        /// <summary>
        /// Items in append order; this whole list is what the aggregator reads for each option.
        /// </summary>
        private readonly List<object> groups;

        /// <summary>
        /// Stays -1 until the first item is appended.
        /// </summary>
        private int _startIndex;

        private object _startItemValue;

        /// <summary>
        /// Starts at -1 so the first appended item with any index of zero or more becomes the end
        /// item.
        /// </summary>
        private int _endIndex;

        private object _endItemValue;

        public _DataItemsGroup(Dictionary<string, DataValueType> groupfields)
        {
            this._startIndex = -1;
            this._groupfields = groupfields;
            this._startItemValue = null;
            this._endIndex = -1;
            this._endItemValue = null;
            this.groups = new List<object>();
        }

        public object _startItem { get { return this._startItemValue; } }

        public object _endItem { get { return this._endItemValue; } }

        /// <summary>
        /// The start item is fixed by the first call, whatever its index, while the end item is
        /// replaced whenever a call brings a larger index. With indexes 5, 2, 7 the start is the
        /// item at 5 and the end the item at 7.
        /// </summary>
        public void _append(object item, int index)
        {
            this.groups.push(item);
            if (this._startIndex == -1)
            {
                this._startIndex = index;
                this._startItemValue = item;
            }
            if (index > this._endIndex)
            {
                this._endIndex = index;
                this._endItemValue = item;
            }
        }

        /// <summary>
        /// Builds a new dictionary seeded with the group fields, then runs the default aggregator
        /// once per option over all grouped items. Each result is stored under outputAs or, when
        /// that is null, under the field name. An option with neither name is aggregated but not
        /// stored.
        /// </summary>
        public Dictionary<string, DataValueType> _aggregate(List<IAggregateOption> options)
        {
            var groups = new Dictionary<string, DataValueType>();
            foreach (var property in _groupfields.properties())
            {
                groups.set(property, _groupfields.get(property));
            }
            foreach (var option in options)
            {
                _DataItemBinding binding;
                DataValueType value;
                binding = new _DataItemBinding(option.field);
                value = _DefaultAggregator._defaultAggregator._aggregate(option.op, this.groups, binding);
                var outputAs = option.outputAs != null ? option.outputAs : option.field;
                if (outputAs != null)
                {
                    if (!groups.hasProperty(outputAs))
                    {
                        groups.set(outputAs, value);
                    }
                    else
                    {
                        // A name that collides with a group field or with an earlier option's
                        // output stops the whole aggregation instead of overwriting the existing
                        // value.
                        throw new RuntimeError(ErrorCode._DataItem_Field_0_Already_Exist_In_DataSource_Schema, outputAs);
                    }
                }
            }
            return groups;
        }

        /// <summary>
        /// Two field sets match when every field of this group has an equal value in the other:
        /// both null counts as equal, and two dates match by their string form. Fields present only
        /// in the other set are not checked. A group with no fields matches only a set that is also
        /// empty.
        /// </summary>
        public bool _isDuplicate(Dictionary<string, DataValueType> groupfields)
        {
            var fields = this._groupfields.properties();
            if (fields.Count != 0)
            {
                foreach (var field in fields)
                {
                    var value = this._groupfields.get(field);
                    var otherValue = groupfields.get(field);
                    if (value == null)
                    {
                        if (otherValue == null)
                        {
                            continue;
                        }
                        else
                        {
                            return false;
                        }
                    }
                    if (value == otherValue || value.Value is Date && otherValue.Value is Date && value.toString() == otherValue.toString())
                    {
                        continue;
                    }
                    else
                    {
                        return false;
                    }
                }
                return true;
            }
            else if (groupfields.properties().Count == 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }



    public class _BinDataSourceTransformPlugin : IDataSourceTransform, IQueryInterface, IPlugin
    {
        public void transform(IDataSourceDictionary dataSourceDictionary, ITransformOption option, PluginCollection pluginCollection = null)
        {
            // Options of any other kind pass through without changing a schema.
            if (option as IBinTransformOption != null)
            {
                var binOption = option as _BinTransformOption;
                var targetDataSourceNames = option.names;
                foreach (var dataSource in dataSourceDictionary._dataSources)
                {
                    // With no name list every data source is binned; with one, sources that have
                    // no name or are not listed are skipped.
                    if (targetDataSourceNames != null)
                    {
                        if (dataSource._schema._name == null || targetDataSourceNames.indexOf(dataSource._schema._name) < 0)
                        {
                            continue;
                        }
                    }
                    var binDataField = createBinDataField(binOption, dataSource._schema);
                    if (binDataField != null)
                    {
                        // An existing field with the bin field's name is kept and the newly built
                        // field is discarded.
                        if (dataSource._schema._fields.get(binDataField._name) == null)
                        {
                            dataSource._schema._fields.set(binDataField._name, binDataField);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns null, so nothing is added, when field or bin is missing, when outputAs or field
        /// is empty, or when the source field is neither numeric nor date. Throws for a null
        /// option, or when outputAs already names a field in the schema.
        /// </summary>
        private IBinDataField createBinDataField(IBinTransformOption option, IDataSchema schema)
        {
            IDataField field = null;
            if (option == null)
            {
                throw new OptionError(ErrorCode._DataSource_Bin_Option_Field_Cannot_Be_Null);
            }
            if (option.field == null || option.bin == null)
            {
                return null;
            }
            if (option.outputAs != null && option.outputAs.Length > 0)
            {
                if (option.field != null)
                {
                    if (option.field.Length > 0)
                    {
                        field = schema._fields.get(option.field);
                        if (field is _NumberDataField)
                        {
                            if (schema._fields.get(option.outputAs) != null)
                            {
                                throw new RuntimeError(ErrorCode._DataItem_Field_0_Already_Exist_In_DataSource_Schema, option.outputAs);
                            }
                            return new _BinNumberDataField(option, field as _NumberDataField);
                        }
                        else if (field is _DateDataField)
                        {
                            if (schema._fields.get(option.outputAs) != null)
                            {
                                throw new RuntimeError(ErrorCode._DataItem_Field_0_Already_Exist_In_DataSource_Schema, option.outputAs);
                            }
                            return new _BinDateDataField(option, field as _DateDataField);
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Single shared instance created when the class is first initialized.
        /// </summary>
        public static readonly _BinDataSourceTransformPlugin _defaultPlugin = new _BinDataSourceTransformPlugin();

        #region IPlugin

        public _BinDataSourceTransformPlugin()
        {
            this.name = "";
            this.priority = 0.0;
            this.type = "";
        }

        public string name { get; private set; }

        public string type { get; private set; }

        public double priority { get; private set; }

        #endregion

        #region IQueryInterface

        public IQueryInterface queryInterface(string name)
        {
            if (name == "" ||
            name == "")
                return this;
            return null;
        }

        #endregion
    }
}
