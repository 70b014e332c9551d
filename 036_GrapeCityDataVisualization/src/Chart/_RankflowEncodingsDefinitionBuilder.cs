/*
 * A parallel encodings builder for rankflow plots. Category and detail encodings are still built
 * by the base class, but the shape and size legend hooks are overridden to return nothing, so
 * those encoding options never produce a legend definition.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public class _RankflowEncodingsDefinitionBuilder : _ParallelEncodingsDefinitionBuilder
    {
        public _RankflowEncodingsDefinitionBuilder(ICategoryEncodingDefinitionBuilder<IParallelCategoryEncodingDefinition> categoryEncodingDefinitionBuilder = null, IDetailEncodingDefinitionListBuilder detailEncodingDefinitionListBuilder = null) : base(categoryEncodingDefinitionBuilder, detailEncodingDefinitionListBuilder)
        {
        }

        /// <summary>
        /// Returning null suppresses the shape legend whatever the encoding option holds.
        /// </summary>
        protected override ILegendDefinition _createShapeLegendEncodingDefinition(IPlotDefinition plotDefinition, IShapeEncodingOption encodingOption, IParallelEncodingsDefinitionContext context)
        {
            return null;
        }

        protected override ILegendDefinition _createSizeLegendEncodingDefinition(IPlotDefinition plotDefinition, ISizeEncodingOption encodingOption, IParallelEncodingsDefinitionContext context)
        {
            return null;
        }
    }
}
