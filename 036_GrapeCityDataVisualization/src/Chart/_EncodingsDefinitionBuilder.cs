/*
 * Builds the full set of encoding definitions for a plot from its encoding options, using a
 * template method. _buildEncodingsDefinition creates a fresh context, fills it, then hands it to
 * the subclass to produce the final definition. Each of the five legend slots (color, shape, size,
 * background color, lightness) is resolved through the built-in legend definition builder
 * collection, together with the plot's plugin options. Text and tooltip entries each go through
 * the shared aggregate content builder. Subclasses supply the context and result types and can
 * override the per-slot steps marked virtual.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public abstract class _EncodingsDefinitionBuilder<TEncodingsDefinition, TEncodingsDefinitionContext> : IEncodingsDefinitionBuilder<TEncodingsDefinition>
                where TEncodingsDefinition: IEncodingsDefinition
                where TEncodingsDefinitionContext:IEncodingsDefinitionContext
    {

        protected abstract TEncodingsDefinitionContext _createEncodingsDefinitionContext();
        protected abstract TEncodingsDefinition _createEncodingsDefinition(TEncodingsDefinitionContext context);

        /// <summary>
        /// The order is fixed: the context must exist before any slot is filled, and
        /// _createEncodingsDefinition sees it only after every slot has been assigned. A new
        /// context is created on each call, so no slot values carry over from one plot to the next
        /// through this builder.
        /// </summary>
        public TEncodingsDefinition _buildEncodingsDefinition(IPlotDefinition plotDefinition, IPlotEncodingsOption option)
        {
            var context = _createEncodingsDefinitionContext();
            _buildEncodingDefinitions(plotDefinition, option, context);
            return _createEncodingsDefinition(context);
        }

        /// <summary>
        /// Slots are assigned in a fixed order and each step receives the same context, so a later
        /// step can read the slots already assigned; for example, the size step can see the stored
        /// color legend. Every slot is overwritten, including the text and tooltip lists, and a
        /// legend slot becomes null when its builder returns null.
        /// </summary>
        protected virtual void _buildEncodingDefinitions(IPlotDefinition plotDefinition, IPlotEncodingsOption option, TEncodingsDefinitionContext context)
        {
            context._colorEncodingDefinition = _createColorLegendEncodingDefinition(plotDefinition, option.color, context);
            context._shapeEncodingDefinition = _createShapeLegendEncodingDefinition(plotDefinition, option.shape, context);
            context._sizeEncodingDefinition = _createSizeLegendEncodingDefinition(plotDefinition, option.size, context);
            context._backgroundColorEncodingDefinition = _createBackgroundColorLegendEncodingDefinition(plotDefinition, option.backgroundColor, context);
            context._lightnessEncodingDefinition = _createLightnessLegendEncodingDefinition(plotDefinition, option.lightness, context);
            context._textEncodingDefinitions = _createTextContentEncodingDefinitions(plotDefinition, option.text, context);
            context._tooltipEncodingDefinitions = _createTooltipContentEncodingDefinitions(plotDefinition, option.tooltip, context);
        }

        /// <summary>
        /// All five legend methods share this body and differ only in the option type. The builders
        /// collection chooses the legend definition, given the plot's legend adopter, its
        /// plotAreaOption plugins and its plugin collection.
        /// </summary>
        protected virtual ILegendDefinition _createColorLegendEncodingDefinition(IPlotDefinition plotDefinition, IColorEncodingOption encodingOption, TEncodingsDefinitionContext context)
        {
            var plugins = plotDefinition._plotAreaOption.plugins;
            var pluginCollection = plotDefinition._pluginCollection;
            return _BuildInLegendDefinitionBuilderCollection._buildInLegendDefinitionBuilders()
                ._legendDefinition(
                    plotDefinition, encodingOption, context, plotDefinition._legendAdopter, plugins, pluginCollection);
        }

        protected virtual ILegendDefinition _createShapeLegendEncodingDefinition(IPlotDefinition plotDefinition, IShapeEncodingOption encodingOption, TEncodingsDefinitionContext context)
        {
            var plugins = plotDefinition._plotAreaOption.plugins;
            var pluginCollection = plotDefinition._pluginCollection;
            return _BuildInLegendDefinitionBuilderCollection._buildInLegendDefinitionBuilders()
                ._legendDefinition(
                    plotDefinition, encodingOption, context, plotDefinition._legendAdopter, plugins, pluginCollection);
        }

        protected virtual ILegendDefinition _createSizeLegendEncodingDefinition(IPlotDefinition plotDefinition, ISizeEncodingOption encodingOption, TEncodingsDefinitionContext context)
        {
            var plugins = plotDefinition._plotAreaOption.plugins;
            var pluginCollection = plotDefinition._pluginCollection;
            return _BuildInLegendDefinitionBuilderCollection._buildInLegendDefinitionBuilders()
                ._legendDefinition(
                    plotDefinition, encodingOption, context, plotDefinition._legendAdopter, plugins, pluginCollection);
        }

        protected virtual ILegendDefinition _createBackgroundColorLegendEncodingDefinition(IPlotDefinition plotDefinition, IBackgroundColorEncodingOption encodingOption, TEncodingsDefinitionContext context)
        {
            var plugins = plotDefinition._plotAreaOption.plugins;
            var pluginCollection = plotDefinition._pluginCollection;
            return _BuildInLegendDefinitionBuilderCollection._buildInLegendDefinitionBuilders()
                ._legendDefinition(
                    plotDefinition, encodingOption, context, plotDefinition._legendAdopter, plugins, pluginCollection);
        }

        protected virtual ILegendDefinition _createLightnessLegendEncodingDefinition(IPlotDefinition plotDefinition, ILightnessEncodingOption encodingOption, TEncodingsDefinitionContext context)
        {
            var plugins = plotDefinition._plotAreaOption.plugins;
            var pluginCollection = plotDefinition._pluginCollection;
            return _BuildInLegendDefinitionBuilderCollection._buildInLegendDefinitionBuilders()
                ._legendDefinition(
                    plotDefinition, encodingOption, context, plotDefinition._legendAdopter, plugins, pluginCollection);
        }

        /// <summary>
        /// A null option list yields an empty list rather than null, and options whose builder
        /// returns null are dropped. With three options of which one cannot be built, the result
        /// holds two entries.
        /// </summary>
        protected virtual List<IAggregateFieldEncodingDefinition> _createTextContentEncodingDefinitions(IPlotDefinition plotDefinition, List<IContentEncodingOption> encodingOptions, TEncodingsDefinitionContext context)
        {
            var array = new List<IAggregateFieldEncodingDefinition>();
            if (encodingOptions != null)
            {
                foreach(var option in encodingOptions)
                {
                    var definition = _createTextContentEncodingDefinition(plotDefinition, option, context);
                    if(definition != null)
                    {
                        array.push(definition);
                    }
                }
            }
            return array;
        }

        /// <summary>
        /// Not virtual, so subclasses customize text entries by overriding the list method above.
        /// Each option is built from the plot definition and the option alone.
        /// </summary>
        protected IAggregateFieldEncodingDefinition _createTextContentEncodingDefinition(IPlotDefinition plotDefinition, IContentEncodingOption encodingOption, TEncodingsDefinitionContext context)
        {
            return _AggregateContentEncodingDefinitionBuilder._contentEncodingDefinitionBuilder
                ._buildContentEncodingDefinition(plotDefinition, encodingOption); 
        }

        /// <summary>
        /// Mirrors the text list: null input gives an empty list and null results are skipped. Here
        /// the list method is fixed, while the per-option method below is virtual.
        /// </summary>
        protected List<IAggregateFieldEncodingDefinition> _createTooltipContentEncodingDefinitions(IPlotDefinition plotDefinition, List<IContentEncodingOption> encodingOptions, TEncodingsDefinitionContext context)
        {
            var array = new List<IAggregateFieldEncodingDefinition>();
            if (encodingOptions != null)
            {
                foreach (var option in encodingOptions)
                {
                    var definition = _createTooltipContentEncodingDefinition(plotDefinition, option, context);
                    if (definition != null)
                    {
                        array.push(definition);
                    }
                }
            }
            return array;
        }

        /// <summary>
        /// Override point for tooltip entries; by default, tooltip and text options are built by
        /// the same content encoding definition builder.
        /// </summary>
        protected virtual IAggregateFieldEncodingDefinition _createTooltipContentEncodingDefinition(IPlotDefinition plotDefinition, IContentEncodingOption encodingOption, TEncodingsDefinitionContext context)
        {
            return _AggregateContentEncodingDefinitionBuilder._contentEncodingDefinitionBuilder
                ._buildContentEncodingDefinition(plotDefinition, encodingOption);
        }

    }
}
