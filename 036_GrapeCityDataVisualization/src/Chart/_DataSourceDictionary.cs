/*
 * Registers data sources by their schema name, keeps every added source in insertion order, and
 * tracks a default source. Lookups never return null: a blank name resolves to the default, and an
 * unknown name or a missing default gives a fresh empty source.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class _DataSourceDictionary : IDataSourceDictionary
    {
        private IDataSource _defaultDataSourceField;
        private readonly Dictionary<string, IDataSource> _dataSourceDictionaryField;
        private readonly List<IDataSource> _dataSourcesField;

        public IDataSource _defaultDataSource => _defaultDataSourceField;
        public List<IDataSource> _dataSources => _dataSourcesField;

        public _DataSourceDictionary()
        {
            _dataSourceDictionaryField = new Dictionary<string, IDataSource>();
            _dataSourcesField = new List<IDataSource>();
        }

        public void _add(IDataSource dataSource)
        {
            var name = dataSource._schema._name;
            // A source whose name is null, empty or whitespace counts as unnamed.
            if (name == null || _NativeExtension._isNullOrWhiteSpace(name))
            {
                // An unnamed source takes over the default when there is none or when the default
                // is named. For example, after adding "sales" and then unnamed sources U1 and U2,
                // the default is U1.
                if (_defaultDataSourceField == null || !_NativeExtension._isNullOrWhiteSpace(_defaultDataSourceField._schema._name))
                {
                    _defaultDataSourceField = dataSource;
                }
            }
            else
            {
                // The first source registered under a name is kept, and a later duplicate is only
                // appended to the list.
                if (_dataSourceDictionaryField.get(name) == null)
                {
                    // A named source becomes the default only while no default exists.
                    if (_defaultDataSourceField == null)
                    {
                        _defaultDataSourceField = dataSource;
                    }

                    _dataSourceDictionaryField.set(name, dataSource!);
                }
            }

            // Every source is appended here, including unnamed sources and duplicates.
            _dataSourcesField.push(dataSource);
        }

        public IDataSource _dataSource(string name)
        {
            if (name == null || _NativeExtension._isNullOrWhiteSpace(name))
            {
                if (_defaultDataSourceField == null)
                {
                    // Each call builds a new empty source with no items and an empty schema, so
                    // callers do not share it.
                    return new _ItemsDataSource(new List<object>(), null, new _DataSchemaBuilder()._buildEmptyDataSchema());
                }
                else
                {
                    return _defaultDataSourceField;
                }
            }

            // Unknown names fall back to an empty source, not to the default.
            if (_dataSourceDictionaryField.get(name) == null)
            {
                return new _ItemsDataSource(new List<object>(), null, new _DataSchemaBuilder()._buildEmptyDataSchema());
            }

            return _dataSourceDictionaryField.get(name)!;
        }
    }
}
