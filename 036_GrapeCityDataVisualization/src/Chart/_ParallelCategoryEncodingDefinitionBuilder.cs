/*
 * Turns a parallel plot's category encoding option into a category encoding definition. It returns
 * null when the option names no field or when the field does not resolve against the plot's data
 * schema, and it exposes one shared instance for reuse.
 */
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class _ParallelCategoryEncodingDefinitionBuilder : ICategoryEncodingDefinitionBuilder<IParallelCategoryEncodingDefinition>
    {
        public static readonly _ParallelCategoryEncodingDefinitionBuilder _categoryEncodingDefinitionBuilder = new _ParallelCategoryEncodingDefinitionBuilder();

        public IParallelCategoryEncodingDefinition _buildCategoryEncodingDefinition(IPlotDefinition plotDefinition, ICategoryEncodingOption categoryOption)
        {
            // A null or empty field string means there is no category, so nothing is built.
            if (categoryOption.field == null || categoryOption.field.Length == 0)
            {
                return null;
            }

            var fieldDefinition = _DataFieldDefinitionBuilder._dataFieldDefinitionBuilder._buildDataFieldDefinition(categoryOption.field, plotDefinition._dataSchema, categoryOption.label);
            if (fieldDefinition != null)
            {
                // The sort is resolved against the resolved field's name rather than the raw
                // option text.
                var sort = _SortDefinitionBuilder._sortDefinitionBuilder._buildSortDefinition(categoryOption.sort, plotDefinition._dataSchema, fieldDefinition._dataField._name);
                return new _ParallelCategoryEncodingDefinition(plotDefinition, fieldDefinition, categoryOption.excludeNulls, sort);
            }

            return null;
        }
    }
}
