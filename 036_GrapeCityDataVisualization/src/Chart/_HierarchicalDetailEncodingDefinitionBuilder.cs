/*
 * Builds a hierarchical detail encoding from an option whose field string may name several fields
 * at one level. The string is split on the same-level separator, and each part is resolved against
 * the plot's data schema. Parts that do not resolve are skipped. Returns null when the option has
 * no field or when no part resolves.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class _HierarchicalDetailEncodingDefinitionBuilder : IDetailEncodingDefinitionBuilder
    {
        public static readonly _HierarchicalDetailEncodingDefinitionBuilder _detailEncodingDefinitionBuilder = new _HierarchicalDetailEncodingDefinitionBuilder();
        public IDetailEncodingDefinition _buildDetailEncodingDefinition(IPlotDefinition plotDefinition, IDetailEncodingOption option)
        {
            if (option.field == null)
            {
                return null;
            }
            List<IDataFieldDefinition> dataFieldDefinitions = new List<IDataFieldDefinition>();
            foreach (var field in _EscapedCharacterStringUtility._split(option.field, PredefinedCharacters._sameLevelSplitSeparatorString))
            {
                IDataFieldDefinition dataFieldDefinition = _DataFieldDefinitionBuilder._dataFieldDefinitionBuilder._buildDataFieldDefinition(field, plotDefinition._dataSchema);
                if (dataFieldDefinition != null)
                {
                    dataFieldDefinitions.push(dataFieldDefinition);
                }
            }
            if (dataFieldDefinitions.Count > 0)
            {
                // The sort is resolved against the name of the first field that resolved. For
                // example, if the first of three names fails, the second name is used.
                ISortDefinition sortDefinition = _SortDefinitionBuilder._sortDefinitionBuilder._buildSortDefinition(option.sort, plotDefinition._dataSchema, dataFieldDefinitions.get(0)._dataField._name);
                ISortDefinition dataSliceSortDefinition;
                // Any flag value other than true leaves the sort on the grouped result. When it is
                // true, the sort moves to the data slice and the grouped sort is cleared.
                if ((option.onlySortBeforeGrouping == true))
                {
                    dataSliceSortDefinition = sortDefinition;
                    sortDefinition = null;
                }
                else
                {
                    dataSliceSortDefinition = null;
                }
                return new _HierarchicalDetailEncodingDefinition(plotDefinition, dataFieldDefinitions, option.group, sortDefinition, dataSliceSortDefinition);
            }
            return null;
        }
    }
}
