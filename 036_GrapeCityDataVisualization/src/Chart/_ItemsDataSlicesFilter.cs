/*
 * Narrows the index list of an _ItemsDataSlices to items that pass a filter definition and returns
 * new slices over the same data source, leaving the data items themselves untouched. The key list
 * is only checked for being empty; it plays no part in the per-item test. Each item is tested with
 * the filter definition's name as the binding, and the definition's type chooses which test runs.
 */
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart
{
    public class _ItemsDataSlicesFilter
    {
        public _ItemsDataSlicesFilter(IFilterDefinition filterDefinition,
            List<string> keys,
            PluginCollection pluginCollection)
        {
            this._filterDefinition = filterDefinition;
            this._pluginCollection = pluginCollection;
            this._keys = keys;
        }

        List<string> _keys;
        IFilterDefinition _filterDefinition;
        PluginCollection _pluginCollection;

        public _ItemsDataSlices _filter(_ItemsDataSlices dataSlices)
        {
            // With no definition or no keys, the same slices object is returned, not a new one.
            if (this._filterDefinition == null || this._keys.Count == 0)
            {
                return dataSlices;
            }
            var indexes = dataSlices._indexes.slice().filter((index) =>
            {
                object dataItem = dataSlices._itemsDataSource._items[index];
                // The binding passed is the definition's name, not one of the keys.
                return this.filter(dataItem, _filterDefinition._name);
            });
            return new _ItemsDataSlices(dataSlices._itemsDataSource, indexes);
        }

        bool filter(object dataItem, string binding)
        {
            var dataValue = dataItem._dataValue(binding);

            if (this._filterDefinition._type == "value")
            {
                // The two named configurations use a built-in filter; if the builder yields null,
                // control falls through to the plain non-null check below.
                if (this._filterDefinition._name == "gauge_cyclic_filter_configuration")
                {
                    IFilter filter = _BuildInValueFilterBuilderCollection._defaultBuildInFilterBuilders()._filter(null, this._pluginCollection);
                    if (filter != null)
                    {
                        return filter.filter(dataItem, binding);
                    }
                }
                else if (this._filterDefinition._name == "polar_chart_filter_configuration")
                {
                    IFilter filter = _BuildInCategoryFilterBuilderCollection._defaultBuildInFilterBuilders()._filter(null, this._pluginCollection);
                    if (filter != null)
                    {
                        return filter.filter(dataItem, binding);
                    }
                }

                // For any other value filter, an item passes when its bound value is not null.
                return dataValue != null;
            }
            else if (this._filterDefinition._type == "category")
            {
                return _DefaultCategoryFilter._instance.filter(dataItem, binding);
            }

            // Any type other than "value" or "category" throws.
            throw new RuntimeError(ErrorCode.Exception16);
        }

    }
}
