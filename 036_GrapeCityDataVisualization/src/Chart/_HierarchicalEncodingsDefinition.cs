/*
 * Builds the encodings definition for hierarchical plots. The builder fills a context object in
 * stages: details first, then the shared encodings through the base class, then values.
 * _createEncodingsDefinition then copies the context fields into the definition. Value encodings
 * keep at most the first option, built as a Sum aggregate, and the shape, size, background-colour
 * and lightness legends are suppressed by returning null. A separate symbol builder gives
 * hierarchical legends box symbols.
 */
using GrapeCity.DataVisualization.TypeScript;
using GrapeCity.DataVisualization.Options;
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// Passes null as the first base argument, so the category slot of the generic base stays
    /// empty; detail and value encodings are held in this class instead.
    /// </summary>
    public class _HierarchicalEncodingsDefinition : _EncodingsDefinition<ICategoryEncodingDefinition, ILegendDefinition, ILegendDefinition, ILegendDefinition, ILegendDefinition, ILegendDefinition>, IHierarchicalEncodingsDefinition
    {
        public _HierarchicalEncodingsDefinition(List<IDetailEncodingDefinition> detailEncodingDefinitions, List<IValueEncodingDefinition> valueEncodingDefinitions, ILegendDefinition colorEncodingDefinition, ILegendDefinition shapeEncodingDefinition, ILegendDefinition sizeEncodingDefinition, ILegendDefinition backgroundColorEncodingDefinition, ILegendDefinition lightnessEncodingDefinition, List<IAggregateFieldEncodingDefinition> textEncodingDefinitions, List<IAggregateFieldEncodingDefinition> tooltipEncodingDefinitions) : base(null,colorEncodingDefinition, shapeEncodingDefinition, sizeEncodingDefinition, backgroundColorEncodingDefinition, lightnessEncodingDefinition, textEncodingDefinitions, tooltipEncodingDefinitions)
        {
            _detailEncodingDefinitions = detailEncodingDefinitions;
            _valueEncodingDefinitions = valueEncodingDefinitions;
        }

        public List<IDetailEncodingDefinition> _detailEncodingDefinitions { get; private set; }

        /// <summary>
        /// The new modifier hides the base member of the same name; code that reaches this object
        /// through the base type sees the base member, not this list.
        /// </summary>
        new public List<IValueEncodingDefinition> _valueEncodingDefinitions { get; private set; }
    }

    public class _HierarchicalEncodingsDefinitionBuilder : _EncodingsDefinitionBuilder<IHierarchicalEncodingsDefinition, IHierarchicalEncodingsDefinitionContext>
    {
        protected readonly IDetailEncodingDefinitionListBuilder _detailEncodingDefinitionListBuilder;

        public _HierarchicalEncodingsDefinitionBuilder()
        {
            // Built once per builder instance, with the shared static hierarchical detail builder
            // as its only entry.
            _detailEncodingDefinitionListBuilder = new _DetailEncodingDefinitionListBuilder(
                new List<IDetailEncodingDefinitionBuilder>() {
                    _HierarchicalDetailEncodingDefinitionBuilder._detailEncodingDefinitionBuilder
                },
                true);
        }

        protected override void _buildEncodingDefinitions(IPlotDefinition plotDefinition, IPlotEncodingsOption option, IHierarchicalEncodingsDefinitionContext context)
        {
            // Details are placed on the context before the base call, and values are added after
            // it, so value creation sees a context that already holds the details and shared
            // encodings.
            context._detailEncodingDefinitions = _detailEncodingDefinitionListBuilder == null ? new List<IDetailEncodingDefinition>() : _detailEncodingDefinitionListBuilder._buildDetailEncodingDefinitions(plotDefinition, option.details);
            base._buildEncodingDefinitions(plotDefinition, option, context);
            // _createValueEncodingDefinitions returns an empty list when option.values is null or
            // empty, so this never stores null.
            context._valueEncodingDefinitions = _createValueEncodingDefinitions(plotDefinition, option.values, context);
        }

        protected override IHierarchicalEncodingsDefinitionContext _createEncodingsDefinitionContext()
        {
            return new _HierarchicalEncodingsDefinitionContext();
        }

        protected override IHierarchicalEncodingsDefinition _createEncodingsDefinition(IHierarchicalEncodingsDefinitionContext context)
        {
            // Arguments are positional and most share the ILegendDefinition type, so swapping two
            // of them would still compile; keep this order in step with the constructor signature.
            return new _HierarchicalEncodingsDefinition(context._detailEncodingDefinitions, context._valueEncodingDefinitions, context._colorEncodingDefinition, context._shapeEncodingDefinition, context._sizeEncodingDefinition, context._backgroundColorEncodingDefinition, context._lightnessEncodingDefinition, context._textEncodingDefinitions, context._tooltipEncodingDefinitions);
        }

        protected List<IValueEncodingDefinition> _createValueEncodingDefinitions(IPlotDefinition plotDefinition, List<IValueEncodingOption> encodingOptions, IHierarchicalEncodingsDefinitionContext context)
        {
            // Only index 0 is used: three value options give a one-element list built from the
            // first, and a null result from the builder gives an empty list.
            var r = new List<IValueEncodingDefinition>();
            if (encodingOptions != null)
            {
                if (encodingOptions.Count != 0)
                {
                    var encodingDefinition = _createValueEncodingDefinition(plotDefinition, encodingOptions.@get(0), context);
                    if (encodingDefinition != null)
                    {
                        r.push(encodingDefinition);
                    }
                }
            }
            return r;
        }

        protected IValueEncodingDefinition _createValueEncodingDefinition(IPlotDefinition plotDefinition, IValueEncodingOption encodingOption, IHierarchicalEncodingsDefinitionContext context)
        {
            // Each call makes a new builder fixed to Aggregate.Sum, so every value option is
            // summed; the context argument is not read.
            return new _AggregateValueEncodingDefinitionBuilder(Options.Aggregate.Sum)._buildValueEncodingDefinition(plotDefinition, encodingOption);
        }

        /// <summary>
        /// Returning null drops this legend; size, background colour and lightness below do the
        /// same, so of the five legend channels only colour is left to the base to build.
        /// </summary>
        protected override ILegendDefinition _createShapeLegendEncodingDefinition(IPlotDefinition plotDefinition, IShapeEncodingOption encodingOption, IHierarchicalEncodingsDefinitionContext context)
        {
            return null;
        }

        protected override ILegendDefinition _createSizeLegendEncodingDefinition(IPlotDefinition plotDefinition, ISizeEncodingOption encodingOption, IHierarchicalEncodingsDefinitionContext context)
        {
            return null;
        }

        protected override ILegendDefinition _createBackgroundColorLegendEncodingDefinition(IPlotDefinition plotDefinition, IBackgroundColorEncodingOption encodingOption, IHierarchicalEncodingsDefinitionContext context)
        {
            return null;
        }

        protected override ILegendDefinition _createLightnessLegendEncodingDefinition(IPlotDefinition plotDefinition, ILightnessEncodingOption encodingOption, IHierarchicalEncodingsDefinitionContext context)
        {
            return null;
        }
    }

    public class _HierarchicalEncodingsDefinitionContext : _EncodingsDefinitionContext, IHierarchicalEncodingsDefinitionContext
    {
        public _HierarchicalEncodingsDefinitionContext()
        {
            // Lists start empty, so a definition built from an untouched context carries empty
            // lists rather than null.
            _detailEncodingDefinitions = new List<IDetailEncodingDefinition>();
            _valueEncodingDefinitions = new List<IValueEncodingDefinition>();
        }

        public List<IDetailEncodingDefinition> _detailEncodingDefinitions { get; set; }

        public List<IValueEncodingDefinition> _valueEncodingDefinitions { get; set; }
    }

    public class _HierarchicalLegendSymbolViewBuilder : _LegendSymbolViewBuilder
    {
        public _HierarchicalLegendSymbolViewBuilder(bool showSymbols = false, bool useSymbolStyle = true) : base(showSymbols, useSymbolStyle)
        {
        }

        /// <summary>
        /// This override does not read the flags given to the base; each call returns a new box
        /// symbol with null constructor arguments, bound to the given plot definition.
        /// </summary>
        public override ILegendSymbolView _buildLegendSymbolView(IPlotDefinition plotDefinition)
        {
            var r = new _BoxLegendSymbolView(null, null);
            r._setPlotDefinition(plotDefinition);
            return r;
        }
    }
}
