/*
 * Category encoding builder for text plots, shared through one static instance.
 */
namespace GrapeCity.DataVisualization.Chart
{
    internal class _TextCategoryEncodingDefinitionBuilder : _CartesianCategoryEncodingDefinitionBuilder
    {
        public static readonly _TextCategoryEncodingDefinitionBuilder _categoryEncodingDefinitionBuilder = new _TextCategoryEncodingDefinitionBuilder();

        /// <summary>
        /// Keeps the base result only when it exists and has exactly one data field; a category
        /// over two fields yields null, so text plots accept only single-field categories.
        /// </summary>
        public override ICartesianCategoryEncodingDefinition _buildCategoryEncodingDefinition(IPlotDefinition plotDefinition, Options.ICategoryEncodingOption encodingOption)
        {
            var definition = base._buildCategoryEncodingDefinition(plotDefinition, encodingOption);
            if (definition != null && definition._dataFieldDefinitions.Count == 1)
                return definition;

            return null;
        }
    }
}
