/*
 * Builds encoding definitions for text plots on top of the cartesian encodings builder. The
 * constructor fixes the category builder to the single-field text category builder and the detail
 * list to the single-data-field detail builder. Value encodings are built one option at a time,
 * keeping those that produce a definition, and text content encodings are always empty. How a
 * value encoding is built depends on the context: with no category encoding, an xy value
 * definition is tried first, then an aggregate built with no aggregate set; with a category
 * encoding, or when both of those return null, an aggregate using "first" is tried.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class _TextEncodingsDefinitionBuilder : _CartesianEncodingsDefinitionBuilder
    {
        public _TextEncodingsDefinitionBuilder() : base(_TextCategoryEncodingDefinitionBuilder._categoryEncodingDefinitionBuilder, new _DetailEncodingDefinitionListBuilder(new List<IDetailEncodingDefinitionBuilder>() { (IDetailEncodingDefinitionBuilder)_SingleDataFieldDetailEncodingDefinitionBuilder._detailEncodingDefinitionBuilder }, true))
        {
        }

        /// <summary>
        /// Options that yield null are dropped, so the list can be shorter than the input, and it
        /// is empty for an empty option list; kept definitions follow the option order.
        /// </summary>
        protected override List<IValueEncodingDefinition> _createValueEncodingDefinitions(IPlotDefinition plotDefinition, List<Options.IValueEncodingOption> encodingOptions, ICartesianEncodingsDefinitionContext context)
        {
            var valueEncodingDefinitions = new List<IValueEncodingDefinition>();
            foreach (var encodingOption in encodingOptions)
            {
                var valueEncodingDefinition = _createValueEncodingDefinition(plotDefinition, encodingOption, context);
                if (valueEncodingDefinition != null)
                    valueEncodingDefinitions.push(valueEncodingDefinition);
            }

            return valueEncodingDefinitions;
        }

        protected override IValueEncodingDefinition _createValueEncodingDefinition(IPlotDefinition plotDefinition, Options.IValueEncodingOption encodingOption, ICartesianEncodingsDefinitionContext context)
        {
            IValueEncodingDefinition definition = null; ;
            if (context._categoryEncodingDefinition == null)
            {
                definition = _XyValueEncodingDefinitionBuilder._valueEncodingDefinitionBuilder._buildValueEncodingDefinition(plotDefinition, encodingOption);
                if (definition != null)
                    return definition;

                definition = new _AggregateValueEncodingDefinitionBuilder(new Options.Aggregate?())._buildValueEncodingDefinition(plotDefinition, encodingOption);
                if (definition != null)
                    return definition;
            }

            // Reached when a category encoding exists or both uncategorized builders returned
            // null; if this builder also returns null, the option gets no value encoding.
            definition = new _AggregateValueEncodingDefinitionBuilder(new Options.Aggregate?(Options.Aggregate.first))._buildValueEncodingDefinition(plotDefinition, encodingOption);
            if (definition != null)
                return definition;

            return null;
        }

        /// <summary>
        /// Text content options are ignored and an empty list is returned whatever is passed in.
        /// </summary>
        protected override List<IAggregateFieldEncodingDefinition> _createTextContentEncodingDefinitions(IPlotDefinition plotDefinition, List<Options.IContentEncodingOption> encodingOptions, ICartesianEncodingsDefinitionContext context)
        {
            return new List<IAggregateFieldEncodingDefinition>();
        }
    }
}
