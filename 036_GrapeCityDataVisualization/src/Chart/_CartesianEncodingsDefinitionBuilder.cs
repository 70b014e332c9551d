/*
 * Builds the encodings definition of a Cartesian plot by filling one shared context and then
 * turning it into a definition. The category, detail and value encodings are written into the
 * context first, and then the base build step runs with the same context. The category has to come
 * first, because the choice of value builders depends on whether a category exists. The definition
 * is created from ten context slots. These include the colour, shape, size, background colour,
 * lightness, text and tooltip slots, which this class does not set itself. A missing colour legend
 * is replaced by an empty one.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class _CartesianEncodingsDefinitionBuilder : _EncodingsDefinitionBuilder<ICartesianEncodingsDefinition, ICartesianEncodingsDefinitionContext>
    {
        protected readonly ICategoryEncodingDefinitionBuilder<ICartesianCategoryEncodingDefinition> _categoryEncodingDefinitionBuilder;
        protected readonly IDetailEncodingDefinitionListBuilder _detailEncodingDefinitionListBuilder;

        public _CartesianEncodingsDefinitionBuilder(
            ICategoryEncodingDefinitionBuilder<ICartesianCategoryEncodingDefinition> categoryEncodingDefinitionBuilder = null,
            IDetailEncodingDefinitionListBuilder detailEncodingDefinitionListBuilder = null)
        {
            // Either builder can be swapped in through the constructor; a null argument falls back
            // to the shared Cartesian instance.
            _categoryEncodingDefinitionBuilder = categoryEncodingDefinitionBuilder != null ? categoryEncodingDefinitionBuilder : _CartesianCategoryEncodingDefinitionBuilder._categoryEncodingDefinitionBuilder;

            _detailEncodingDefinitionListBuilder = detailEncodingDefinitionListBuilder != null ? detailEncodingDefinitionListBuilder : _CartesianDetailEncodingDefinitionListBuilder._detailEncodingDefinitionListBuilder;
        }

        protected override void _buildEncodingDefinitions(
            IPlotDefinition plotDefinition,
            IPlotEncodingsOption option,
            ICartesianEncodingsDefinitionContext context)
        {
            // Must run before the value encodings, because _createValueEncodingDefinition reads
            // this slot; a null category turns on the XY and plain aggregate builders.
            context._categoryEncodingDefinition = _categoryEncodingDefinitionBuilder != null ? _categoryEncodingDefinitionBuilder._buildCategoryEncodingDefinition(plotDefinition, option.category) : null;

            context._detailEncodingDefinitions = _createDetailEncodingDefinitions(plotDefinition, option.details, context);

            context._valueEncodingDefinitions = _createValueEncodingDefinitions(plotDefinition, option.values, context);

            // The base step runs only after the Cartesian slots of the context are filled.
            base._buildEncodingDefinitions(plotDefinition, option, context);
        }

        protected override ICartesianEncodingsDefinitionContext _createEncodingsDefinitionContext()
        {
            return new _CartesianEncodingsDefinitionContext();
        }

        protected override ICartesianEncodingsDefinition _createEncodingsDefinition(ICartesianEncodingsDefinitionContext context)
        {
            return new _CartesianEncodingsDefinition(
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

        protected virtual List<IValueEncodingDefinition> _createValueEncodingDefinitions(
            IPlotDefinition plotDefinition,
            List<IValueEncodingOption> encodingOptions,
            ICartesianEncodingsDefinitionContext context)
        {
            var valueEncodingDefinitions = new List<IValueEncodingDefinition>();

            // The values option must not be null. Options that no builder accepts are left out, so
            // the list may be shorter than the options.
            foreach (var encodingOption in encodingOptions)
            {
                var valueEncodingDefinition = _createValueEncodingDefinition(plotDefinition, encodingOption, context);

                if (valueEncodingDefinition != null)
                {
                    valueEncodingDefinitions.push(valueEncodingDefinition);
                }
            }

            return valueEncodingDefinitions;
        }

        /// <summary>
        /// Tries the builders in a fixed order and returns the first non-null result. Without a
        /// category the order is the XY value builder, then an aggregate builder given null. In
        /// every case it then tries an aggregate builder given Aggregate.count, then the number
        /// range builder, then the date range builder. With a category present, the sequence starts
        /// at the count aggregate.
        /// </summary>
        protected virtual IValueEncodingDefinition _createValueEncodingDefinition(
            IPlotDefinition plotDefinition,
            IValueEncodingOption encodingOption,
            ICartesianEncodingsDefinitionContext context)
        {
            IValueEncodingDefinition valueEncodingDefinition = null;

            if (context._categoryEncodingDefinition == null)
            {
                valueEncodingDefinition = _XyValueEncodingDefinitionBuilder._valueEncodingDefinitionBuilder._buildValueEncodingDefinition(plotDefinition, encodingOption);

                if (valueEncodingDefinition != null)
                {
                    return valueEncodingDefinition;
                }

                valueEncodingDefinition = new _AggregateValueEncodingDefinitionBuilder(null)._buildValueEncodingDefinition(plotDefinition, encodingOption);

                if (valueEncodingDefinition != null)
                {
                    return valueEncodingDefinition;
                }
            }

            valueEncodingDefinition = new _AggregateValueEncodingDefinitionBuilder(Aggregate.count)._buildValueEncodingDefinition(plotDefinition, encodingOption);

            if (valueEncodingDefinition != null)
            {
                return valueEncodingDefinition;
            }

            valueEncodingDefinition = _NumberRangeValueEncodingDefinitionBuilder._valueEncodingDefinitionBuilder._buildValueEncodingDefinition(plotDefinition, encodingOption);

            if (valueEncodingDefinition != null)
            {
                return valueEncodingDefinition;
            }

            valueEncodingDefinition = _DateRangeValueEncodingDefinitionBuilder._valueEncodingDefinitionBuilder._buildValueEncodingDefinition(plotDefinition, encodingOption);

            if (valueEncodingDefinition != null)
            {
                return valueEncodingDefinition;
            }

            // Null means that no builder accepted the option; the list method leaves it out.
            return null;
        }

        protected virtual List<IDetailEncodingDefinition> _createDetailEncodingDefinitions(
            IPlotDefinition plotDefinition,
            List<IDetailEncodingOption> encodingOptions,
            ICartesianEncodingsDefinitionContext context)
        {
            // Passes the work wholly to the detail list builder; the context is not used here.
            return _detailEncodingDefinitionListBuilder._buildDetailEncodingDefinitions(plotDefinition, encodingOptions);
        }

        protected override ILegendDefinition _createColorLegendEncodingDefinition(
            IPlotDefinition plotDefinition,
            IColorEncodingOption encodingOption,
            ICartesianEncodingsDefinitionContext context)
        {
            var encodingDefinition = base._createColorLegendEncodingDefinition(plotDefinition, encodingOption, context);

            // When the base gives no colour legend, an empty colour legend is returned instead, so
            // this override never returns null.
            if (encodingDefinition == null)
            {
                return new _EmptyLegendDefinition(plotDefinition, LegendType.Color, new _CartesianEmptyColorLegendBuilder(plotDefinition._legendAdopter));
            }

            return encodingDefinition;
        }
    }
}
