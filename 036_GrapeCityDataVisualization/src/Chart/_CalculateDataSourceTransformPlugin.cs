/*
 * Adds a calculated column to data sources. For each selected source it parses an Excel-style
 * formula from the calculate option, evaluates it against every item, and stores the result on the
 * item under the option's outputAs name. The new column's type is inferred from the first item's
 * stored value and registered in the source's schema. The formula reaches each item through
 * _DataItemIdentifierProxy, so identifiers such as item.x read the current item. The shared
 * _defaultPlugin instance has an empty name and type and zero priority.
 */
namespace GrapeCity.DataVisualization.Chart
{
    using System.Collections.Generic;
    using GrapeCity.DataVisualization.Chart;
    using GrapeCity.DataVisualization.Options;
    using GrapeCity.DataVisualization.TypeScript;

    public class _CalculateDataSourceTransformPlugin : IDataSourceTransform, IQueryInterface, IPlugin
    {
        public static readonly _CalculateDataSourceTransformPlugin _defaultPlugin = new _CalculateDataSourceTransformPlugin();
        public _CalculateDataSourceTransformPlugin()
        {
            this.name = "";
            this.type = "";
            this.priority = 0;
        }
        public string name { get;
            private set; }
        public string type { get;
            private set; }
        public double priority { get;
            private set; }
        public void transform(IDataSourceDictionary dataSourceDictionary, ITransformOption option, PluginCollection pluginCollection = null )
        {
            _ExcelSyntaxEngine _engine = default;
            ISyntaxExpression _expression = default;
            IDataField _field = default;
            _DataItemIdentifierProxy _identifierProxy = default;
            DataValueType _value = default;
            // Options of any other kind are ignored, so the call then does nothing.
            if (option is ICalculateTransformOption)
            {
                ICalculateTransformOption calOption = option as ICalculateTransformOption;
                List<string> names = option.names;
                foreach (var dataSource in dataSourceDictionary._dataSources)
                {
                    // With a names list, only sources whose schema name appears in it are
                    // processed, and unnamed sources are skipped. Without a list, every source is
                    // processed.
                    if (names != null
                        && (!(dataSource._schema._name != null) || names.indexOf(dataSource._schema._name) < 0))
                    {
                        continue;
                    }
                    string _expressionText = calOption.calculate;
                    // The formula is parsed once per source, and the parsed expression is reused
                    // for each of its items.
                    _engine = _ExcelSyntaxEngine._defaultSyntaxEngine();
                    _expression = _engine.parse(_expressionText);
                    _field = null;
                    foreach (var item in dataSource._items)
                    {
                        _identifierProxy = new _DataItemIdentifierProxy(item);
                        _value = _engine.evaluate(_expression, _identifierProxy, null, pluginCollection);
                        // The result is written onto the item itself, so the data source is
                        // changed in place. _toExactOrNull converts the evaluated value into the
                        // form that is stored.
                        _NativeExtension.setPropertyValue(item, calOption.outputAs, _value._toExactOrNull());
                        // Only the first item's stored value decides the field type; later items
                        // are not consulted.
                        if (!(_field != null))
                        {
                            _field = this._getDataField(item, calOption.outputAs, dataSource);
                        }
                    }
                    // The output name must not already exist in the schema. If it does, a
                    // dataSourceTransform RuntimeError naming it is raised, after the items have
                    // already received the new values.
                    if (!(dataSource._schema._fields.get(calOption.outputAs) != null))
                    {
                        dataSource._schema._fields.set(calOption.outputAs, _field);
                    }
                    else
                    {
                        throw new RuntimeError(ErrorCode.dataSourceTransform, calOption.outputAs);
                    }
                }
            }
        }
        /// <summary>
        /// Chooses a field class from the runtime type of the item's value. A double gives a number
        /// field. A string gives a date field when a parser is present and recognises it, and a
        /// string field otherwise. A valid Date gives a date field and a bool a boolean field.
        /// Anything else, including null, stays a null field.
        /// </summary>
        private IDataField _getDataField(object dataItem, string field, IDataSource dataSource)
        {
            string _datasourceName = default;
            IDataField _return = default;
            object _itemValue = default;
            IDateStringParser _dateParser = null;
            _datasourceName = dataSource._schema._name;
            _itemValue = _NativeExtension.getPropertyValue(dataItem, field);
            _return = new _NullDataField(field, _datasourceName);
            if (_return is INullDataField)
            {
                if (_itemValue is double)
                {
                    _return = new _NumberDataField(field, _datasourceName);
                }
                else if (_itemValue is string)
                {
                    if (_dateParser != null && (_dateParser._parseDate(_itemValue as string) != null))
                    {
                        _return = new _DateDataField(field, _datasourceName, _dateParser);
                    }
                    else
                    {
                        _return = new _StringDataField(field, _datasourceName);
                    }
                }
                else if (_itemValue is Date && !Functions.isNaN((_itemValue as Date).valueOf()))
                {
                    _return = new _DateDataField(field, _datasourceName, _dateParser);
                }
                else if (_itemValue is bool)
                {
                    _return = new _BooleanDataField(field, _datasourceName);
                }
            }
            return _return;
        }
        /// <summary>
        /// Returns this instance for IDataSourceTransform and IPlugin, and null for any other name.
        /// </summary>
        public IQueryInterface queryInterface(string name)
        {
            switch (name)
            {
                case "IDataSourceTransform":
                case "IPlugin":
                    return this;
                default:
                    return null;
            }
        }
    }
}
