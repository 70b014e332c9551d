/*
 * Builds the encodings definition of a parallel plot in two phases that the shared encodings
 * builder base drives. A fresh parallel context is created and filled by
 * _buildEncodingDefinitions, and _createEncodingsDefinition then turns the filled context into a
 * _ParallelEncodingsDefinition. The override adds category, value and detail encodings to the
 * context, drops the background color entirely and substitutes an empty color legend when none is
 * configured. Value encodings come from the first value option only, trying a multi-field parallel
 * definition before an averaged single value.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class _ParallelEncodingsDefinitionBuilder : _EncodingsDefinitionBuilder<IParallelEncodingsDefinition, IParallelEncodingsDefinitionContext>
    {
        protected readonly IDetailEncodingDefinitionListBuilder _detailEncodingDefinitionListBuilder;
        protected readonly ICategoryEncodingDefinitionBuilder<IParallelCategoryEncodingDefinition> _categoryEncodingDefinitionBuilder;

        /// <summary>
        /// Both collaborators are optional. A null category builder falls back to the shared
        /// parallel category builder, and a null detail list builder falls back to one that knows
        /// only the single-data-field detail builder.
        /// </summary>
        public _ParallelEncodingsDefinitionBuilder(ICategoryEncodingDefinitionBuilder<IParallelCategoryEncodingDefinition> categoryEncodingDefinitionBuilder = null, IDetailEncodingDefinitionListBuilder detailEncodingDefinitionListBuilder = null)
        {
            _categoryEncodingDefinitionBuilder = categoryEncodingDefinitionBuilder != null ? categoryEncodingDefinitionBuilder : _ParallelCategoryEncodingDefinitionBuilder._categoryEncodingDefinitionBuilder;
            _detailEncodingDefinitionListBuilder = detailEncodingDefinitionListBuilder != null ? detailEncodingDefinitionListBuilder : new _DetailEncodingDefinitionListBuilder(new List<IDetailEncodingDefinitionBuilder>() { _SingleDataFieldDetailEncodingDefinitionBuilder._detailEncodingDefinitionBuilder }, false);
        }

        protected override void _buildEncodingDefinitions(IPlotDefinition plotDefinition, IPlotEncodingsOption option, IParallelEncodingsDefinitionContext context)
        {
            // The base step runs first, and the lines below set only the category, value and
            // detail slots of the same context.
            base._buildEncodingDefinitions(plotDefinition, option, context);

            // This may store null when the category option has no usable field.
            context._categoryEncodingDefinition = _categoryEncodingDefinitionBuilder._buildCategoryEncodingDefinition(plotDefinition, option.category);

            context._valueEncodingDefinitions = _createValueEncodingDefinitions(plotDefinition, option.values, context);

            context._detailEncodingDefinitions = _detailEncodingDefinitionListBuilder._buildDetailEncodingDefinitions(plotDefinition, option.details);
        }

        protected override IParallelEncodingsDefinitionContext _createEncodingsDefinitionContext()
        {
            return new _ParallelEncodingsDefinitionContext();
        }

        protected override IParallelEncodingsDefinition _createEncodingsDefinition(IParallelEncodingsDefinitionContext context)
        {
            return new _ParallelEncodingsDefinition(
                context._categoryEncodingDefinition,
                context._detailEncodingDefinitions,
                context._valueEncodingDefinitions,
                context._colorEncodingDefinition,
                context._shapeEncodingDefinition,
                context._sizeEncodingDefinition,
                context._backgroundColorEncodingDefinition,
                context._lightnessEncodingDefinition,
                context._textEncodingDefinitions,
                context._tooltipEncodingDefinitions);
        }

        /// <summary>
        /// Only the first value option is looked at, and any further options are ignored. The
        /// result has zero or one entry; an empty options list and a first option that resolves to
        /// nothing both give an empty list.
        /// </summary>
        protected List<IValueEncodingDefinition> _createValueEncodingDefinitions(IPlotDefinition plotDefinition, List<IValueEncodingOption> encodingOptions, IParallelEncodingsDefinitionContext context)
        {
            IValueEncodingDefinition valueEncodingDefinition = null;
            var valueEncodingDefinitions = new List<IValueEncodingDefinition>();

            if (encodingOptions.Count > 0)
            {
                valueEncodingDefinition = _createValueEncodingDefinition(plotDefinition, encodingOptions.get(0), context);
            }

            if (valueEncodingDefinition != null)
            {
                valueEncodingDefinitions.push(valueEncodingDefinition);
            }

            return valueEncodingDefinitions;
        }

        /// <summary>
        /// The parallel builder is tried first and succeeds only for a fields option that resolves
        /// to at least two fields. Otherwise the same option goes to an average aggregate value
        /// builder, and null results if that also yields nothing.
        /// </summary>
        protected IValueEncodingDefinition _createValueEncodingDefinition(IPlotDefinition plotDefinition, IValueEncodingOption encodingOption, IParallelEncodingsDefinitionContext context)
        {
            if (encodingOption == null)
            {
                return null;
            }

            var valueEncodingDefinition = _ParallelValueEncodingDefinitionBuilder._valueEncodingDefinitionBuilder._buildValueEncodingDefinition(plotDefinition, encodingOption);
            if (valueEncodingDefinition != null)
            {
                return valueEncodingDefinition;
            }

            valueEncodingDefinition = new _AggregateValueEncodingDefinitionBuilder(Aggregate.avg)._buildValueEncodingDefinition(plotDefinition, encodingOption);
            if (valueEncodingDefinition != null)
            {
                return valueEncodingDefinition;
            }

            return null;
        }

        /// <summary>
        /// Parallel plots never get a background color legend, whatever the option says.
        /// </summary>
        protected override ILegendDefinition _createBackgroundColorLegendEncodingDefinition(IPlotDefinition plotDefinition, IBackgroundColorEncodingOption encodingOption, IParallelEncodingsDefinitionContext context)
        {
            return null;
        }

        /// <summary>
        /// When the base yields no color legend, an empty color legend built with the plot's
        /// _legendAdopter is returned instead, so this method never returns null.
        /// </summary>
        protected override ILegendDefinition _createColorLegendEncodingDefinition(IPlotDefinition plotDefinition, IColorEncodingOption encodingOption, IParallelEncodingsDefinitionContext context)
        {
            var colorLegendEncodingDefinition = base._createColorLegendEncodingDefinition(plotDefinition, encodingOption, context);
            if (colorLegendEncodingDefinition == null)
            {
                var legendDefinition = new _EmptyLegendDefinition(plotDefinition, LegendType.color, new _ParallelEmptyColorLegendBuilder(plotDefinition._legendAdopter));

                return legendDefinition;
            }

            return colorLegendEncodingDefinition;
        }
    }
}
