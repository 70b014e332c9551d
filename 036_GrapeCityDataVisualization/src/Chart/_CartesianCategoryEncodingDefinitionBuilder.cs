/*
 * Turns a category encoding option into a Cartesian category encoding definition. It returns null
 * when the option names no field or when no field definitions result from it. The sort option is
 * resolved against the first field and placed in exactly one of two slots, chosen by
 * onlySortBeforeGrouping. A date mode is kept only when there is a single date field.
 */
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class _CartesianCategoryEncodingDefinitionBuilder : ICategoryEncodingDefinitionBuilder<ICartesianCategoryEncodingDefinition>
    {
        public virtual ICartesianCategoryEncodingDefinition _buildCategoryEncodingDefinition(
            IPlotDefinition plotDefinition,
            ICategoryEncodingOption option)
        {
            if (option.field == null)
            {
                return null;
            }

            var dataFieldDefinitions = _HierarchicalDataFieldDefinitionListBuilder._dataFieldDefinitionListBuilder._buildHierarchicalDataFieldDefinitionList(option, plotDefinition._dataSchema);

            if (dataFieldDefinitions.Count <= 0)
            {
                return null;
            }

            var shouldOnlySortBeforeGrouping = option.onlySortBeforeGrouping;

            // The sort is resolved with the name of the first field in the hierarchy.
            var sortDefinition = _SortDefinitionBuilder._sortDefinitionBuilder._buildSortDefinition(option.sort, plotDefinition._dataSchema, dataFieldDefinitions.get(0)._dataField._name);

            ISortDefinition dataSliceSortDefinition = null;

            ISortDefinition groupInSliceSortDefinition = null;

            // When this is true the sort goes to the data-slice slot, and otherwise to the
            // group-in-slice slot; the other slot stays null.
            if (shouldOnlySortBeforeGrouping)
            {
                dataSliceSortDefinition = sortDefinition;
            }
            else
            {
                groupInSliceSortDefinition = sortDefinition;
            }

            DateMode? dateMode = null;

            // A hierarchy of several fields, or a single field that is not a date, gets no date
            // mode even if the option sets one.
            if (dataFieldDefinitions.Count == 1 && dataFieldDefinitions.get(0)._dataField._type() == DataType.date)
            {
                dateMode = option.dateMode;
            }

            return new _CartesianCategoryEncodingDefinition(plotDefinition, dataFieldDefinitions, option.excludeNulls, groupInSliceSortDefinition, dataSliceSortDefinition, dateMode);
        }

        /// <summary>
        /// Shared instance that the Cartesian encodings builder falls back on when it is given no
        /// category builder.
        /// </summary>
        public static readonly _CartesianCategoryEncodingDefinitionBuilder _categoryEncodingDefinitionBuilder = new _CartesianCategoryEncodingDefinitionBuilder();
    }
}
