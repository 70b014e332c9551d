/*
 * Computes the value a legend item is sorted by. It gathers the data slices behind an itemized
 * point legend item's related point views, merges them into one slice set over a shared data
 * source, and aggregates the sort definition's field over that set. The plugin acts as both the
 * builder and the policy. queryInterface exposes it under the policy, builder and plugin interface
 * names.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class FieldLegendItemSortValuePolicyPlugin : ILegendItemSortValuePolicy, ILegendItemSortValuePolicyBuilder
    {
        public static readonly FieldLegendItemSortValuePolicyPlugin defaultPlugin = new FieldLegendItemSortValuePolicyPlugin();

        public FieldLegendItemSortValuePolicyPlugin()
        {
            this.name = "";
            this.type = "";
            this.priority = 0.0;
        }

        /// <summary>
        /// Returns this same instance, so building a policy creates no new state. The builder and
        /// the policy share the constant name, type and priority set in the constructor.
        /// </summary>
        public ILegendItemSortValuePolicy _buildSortValuePolicy()
        {
            return this;
        }

        /// <summary>
        /// Merges the row indexes of every _ItemsDataSlices into one list, keeping their order and
        /// any duplicates; other slice kinds are ignored. For example, A [0,2], then B [1] with an
        /// equal schema, then C [5] with a different schema gives [0,2,1]. The result uses the last
        /// accepted source.
        /// </summary>
        private IDataSlices aggregate(IList<IDataSlices> dataSlicesList)
        {
            List<int> indexes = new List<int>();
            _ItemsDataSource itemsDataSource = null;

            foreach (var dataSlices in dataSlicesList)
            {
                if (dataSlices is _ItemsDataSlices)
                {
                    var slices = dataSlices as _ItemsDataSlices;
                    if (itemsDataSource != null)
                    {
                        // The first accepted slice set fixes the schema. A later one whose schema
                        // doesn't match is skipped entirely, so its indexes never mix with rows of
                        // a different shape.
                        if (!slices._itemsDataSource._schema.equalsWith(itemsDataSource._schema))
                        {
                            continue;
                        }
                    }
                    itemsDataSource = slices._itemsDataSource;
                    foreach (var index in (dataSlices as _ItemsDataSlices)._indexes)
                    {
                        indexes.push(index);
                    }
                }
            }
            // With no _ItemsDataSlices in the input, there is nothing to aggregate over, and null
            // is returned.
            if (itemsDataSource != null)
            {
                return new _ItemsDataSlices(itemsDataSource, indexes);
            }
            return null;
        }

        public Options.DataValueType _buildSortValue(IItemizedLegendItemDataModel item, ISortDefinition sortDefinition)
        {
            // Only point legend items sorted by a field definition get a value; any other
            // combination yields null.
            if (item is IItemizedPointLegendItemDataModel)
            {
                if (sortDefinition is IFieldSortDefinition)
                {
                    var fieldSortDefinition = sortDefinition as IFieldSortDefinition;
                    var pointLegendItemDataModel = item as IItemizedPointLegendItemDataModel;
                    var pointViews = pointLegendItemDataModel._getRelatedPointViews();
                    // One legend item can relate to several point views, so their slices are
                    // merged first and a single aggregate is computed over all of them.
                    IDataSlices dataSlices = aggregate(pointViews.map(a => a._dataSlices));
                    return _DataSlicesAggregate._defaultAggregate._aggregate(dataSlices, fieldSortDefinition._dataField, fieldSortDefinition._aggregate);
                }
            }
            return null;
        }

        public string name { get; private set; }

        public string type { get; private set; }

        public double priority { get; private set; }

        public IQueryInterface queryInterface(string name)
        {
            if (name == Names.ILegendItemSortValuePolicy || name == Names.ILegendItemSortValuePolicyBuilder || name == Names.IPlugin)
            {
                return this;
            }
            return null;
        }
    }
}
