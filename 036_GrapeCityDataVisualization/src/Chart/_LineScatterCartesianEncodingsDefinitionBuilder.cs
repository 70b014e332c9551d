/*
 * Chooses how the value encoding of a line or scatter Cartesian plot is defined, depending on
 * whether a category encoding already exists in the context. The category and detail builders are
 * passed through unchanged to the base Cartesian encodings builder.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
	public class _LineScatterCartesianEncodingsDefinitionBuilder : _CartesianEncodingsDefinitionBuilder
	{
		public _LineScatterCartesianEncodingsDefinitionBuilder(
			ICategoryEncodingDefinitionBuilder<ICartesianCategoryEncodingDefinition> categoryEncodingDefinitionBuilder = null,
			IDetailEncodingDefinitionListBuilder detailEncodingDefinitionListBuilder = null
		)
			: base(categoryEncodingDefinitionBuilder, detailEncodingDefinitionListBuilder)
		{
		}

		/// <summary>
		/// Without a category encoding, tries the shared XY value builder first, then an aggregate
		/// builder constructed with a null aggregate. Each attempt returns its result as soon as it
		/// is non-null. The sum-aggregate fallback runs when a category encoding exists or when
		/// both attempts return null.
		/// </summary>
		protected override IValueEncodingDefinition _createValueEncodingDefinition(IPlotDefinition plotDefinition, IValueEncodingOption encodingOption, ICartesianEncodingsDefinitionContext context)
		{
			IValueEncodingDefinition defaultEncoding = null;

			if (context._categoryEncodingDefinition == null)
			{
				defaultEncoding = this._trySpecifiedYWitoutCategoryEncodeing(plotDefinition, encodingOption, context);
				if (defaultEncoding != null)
				{
					return defaultEncoding;
				}

				// Runs only when the XY builder returned null for this option.
				defaultEncoding = new _AggregateValueEncodingDefinitionBuilder(null)._buildValueEncodingDefinition(plotDefinition, encodingOption);
				if (defaultEncoding != null)
				{
					return defaultEncoding;
				}
			}

			return this._createValueDefinition(plotDefinition, encodingOption, context);
		}

		private IValueEncodingDefinition _trySpecifiedYWitoutCategoryEncodeing(IPlotDefinition plotDefinition, IValueEncodingOption encodingOption, ICartesianEncodingsDefinitionContext context)
		{
			return _XyValueEncodingDefinitionBuilder._valueEncodingDefinitionBuilder._buildValueEncodingDefinition(plotDefinition, encodingOption);
		}

		private IValueEncodingDefinition _createValueDefinition(IPlotDefinition plotDefinition, IValueEncodingOption encodingOption, ICartesianEncodingsDefinitionContext context)
		{
			// Creates a fresh builder on each call, fixed to Aggregate.sum. The context argument
			// is not consulted.
			return new _AggregateValueEncodingDefinitionBuilder(Aggregate.sum)._buildValueEncodingDefinition(plotDefinition, encodingOption);
		}
	}
}
