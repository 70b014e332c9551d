/*
 * Cartesian encodings builder configured for stock charts, with the stock category builder
 * supplying category encodings. The kind of value encoding depends on whether a category encoding
 * is present in the context. With a category, only the HLOC builder is tried. Without one, the XY
 * HLOC builder is tried first and the transaction builder after it. Detail encodings are always an
 * empty list, and tooltip content and the shape, size and lightness legends always return null.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    ///<summary>stock编码集合定义构建器</summary>
    public class _StockEncodingsDefinitionBuilder : _CartesianEncodingsDefinitionBuilder
    {
        ///<summary>stock编码集合定义构建器</summary>
        public _StockEncodingsDefinitionBuilder()
            : base(_StockCategoryEncodingDefinitionBuilder._categoryEncodingDefinitionBuilder, null)
        {
        }

        protected override IValueEncodingDefinition _createValueEncodingDefinition(IPlotDefinition plotDefinition, IValueEncodingOption encodingOption, ICartesianEncodingsDefinitionContext context)
        {
          IValueEncodingDefinition definition = null;
          // The branch is chosen by the category encoding recorded in the context, so the result
          // depends on that encoding having been built.
          if (context._categoryEncodingDefinition != null)
          {
            // If the HLOC builder returns null here, no other builder is tried and the method
            // returns null.
            definition = _HlocStockValueEncodingDefinitionBuilder._valueEncodingDefinitionBuilder._buildValueEncodingDefinition(plotDefinition, encodingOption);
            if (definition != null)
              return definition;
          }
          else
          {
            // The order matters: the transaction builder runs only when the XY HLOC builder
            // returns null for this option.
            definition = _XyHlocStockValueEncodingDefinitionBuilder._valueEncodingDefinitionBuilder._buildValueEncodingDefinition(plotDefinition, encodingOption);
            if (definition != null)
              return definition;
            definition = _TransactionStockValueEncodingDefinitionBuilder._valueEncodingDefinitionBuilder._buildValueEncodingDefinition(plotDefinition, encodingOption);
            if (definition != null)
              return definition;
          }
          return null;
        }

        /// <summary>
        /// The given detail options are ignored; an empty, non-null list is returned every time.
        /// </summary>
        protected override List<IDetailEncodingDefinition> _createDetailEncodingDefinitions(IPlotDefinition plotDefinition, List<IDetailEncodingOption> encodingOptions, ICartesianEncodingsDefinitionContext context)
        {
            return new List<IDetailEncodingDefinition>();
        }

        /// <summary>
        /// Every option yields null, so no tooltip content encoding is created.
        /// </summary>
        protected override IAggregateFieldEncodingDefinition _createTooltipContentEncodingDefinition(IPlotDefinition plotDefinition, IContentEncodingOption encodingOption, ICartesianEncodingsDefinitionContext context)
        {
            return null;
        }
        /// <summary>
        /// The shape, size and lightness legend overrides all return null for any option.
        /// </summary>
        protected override ILegendDefinition _createShapeLegendEncodingDefinition(IPlotDefinition plotDefinition, IShapeEncodingOption encodingOption, ICartesianEncodingsDefinitionContext context)
        {
            return null;
        }
        protected override ILegendDefinition _createSizeLegendEncodingDefinition(IPlotDefinition plotDefinition, ISizeEncodingOption encodingOption, ICartesianEncodingsDefinitionContext context)
        {
            return null;
        }
        protected override ILegendDefinition _createLightnessLegendEncodingDefinition(IPlotDefinition plotDefinition, ILightnessEncodingOption encodingOption, ICartesianEncodingsDefinitionContext context)
        {
            return null;
        }
    }
}
